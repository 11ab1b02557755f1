// Stand-in for TD.SandDock's DockableWindow, a docking library that no registry serves: opens and closes, docks nothing.
using System;
using System.Windows.Forms;

namespace TD.SandDock
{
    /// <summary>
    /// The window that a user control sits in.
    /// </summary>
    public class DockableWindow : ContainerControl
    {
        public event EventHandler Load;

        public event EventHandler Closed;

        public event EventHandler AutoHidePopupClosed;

        public bool IsOpen { get; private set; }

        public void Open()
        {
            IsOpen = true;
            Load?.Invoke(this, EventArgs.Empty);
        }

        public void Close()
        {
            IsOpen = false;
            Closed?.Invoke(this, EventArgs.Empty);
        }

        public void CloseAutoHidePopup()
        {
            AutoHidePopupClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
