/*
 * Connects a user control docked in a SandDock DockableWindow to the main form's startup.
 * RegisterEvent subscribes to the form's Shown event. When the form is shown, the handler finds
 * the control's parent dock window and resizes the map's Google control whenever that window
 * closes or its auto-hide popup closes. It also runs the supplied callback, either at once or on
 * the window's Load.
 */
namespace ZalteVex.Framework
{
    #region

    using System;
    using System.Windows.Forms;
    using TD.SandDock;

    #endregion

    public class DockableWindowHelper<T> where T : UserControl, IDockableWindowDef
    {
        private readonly IApplication m_application = null;
        private readonly EventHandler m_callbackFunc = null;
        private readonly T m_userControl = null;

        public DockableWindowHelper(IApplication application, T dockControl, EventHandler func)
        {
            m_application = application;
            m_userControl = dockControl;
            m_callbackFunc = func;
        }

        public void RegisterEvent()
        {
            // With no application, nothing is subscribed, so no dock window handlers are ever
            // attached.
            if (m_application != null)
            {
                m_application.Form.Shown += MainForm_Shown;
            }
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            var dockWindow = m_userControl.Parent as DockableWindow;
            // If the control's direct parent is not a DockableWindow, neither the resize handlers
            // nor the callback are wired.
            if (dockWindow == null)
                return;
            dockWindow.Closed += dockWindow_Closed;
            dockWindow.AutoHidePopupClosed += dockWindow_AutoHidePopupClosed;
            if (dockWindow != null && m_callbackFunc != null)
            {
                // When run at once, the callback receives the form's Shown sender and args; when
                // deferred, it receives the window's Load arguments.
                if (dockWindow.IsOpen)
                    m_callbackFunc(sender, e);
                else
                    dockWindow.Load += m_callbackFunc;
            }
        }
        private void dockWindow_AutoHidePopupClosed(object sender, EventArgs e)
        {
            m_application.MapControl.ResizeGoogleControl();
        }

        private void dockWindow_Closed(object sender, EventArgs e)
        {
            m_application.MapControl.ResizeGoogleControl();
        }
    }
}
