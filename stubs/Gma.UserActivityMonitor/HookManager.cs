// Stand-in for Gma.UserActivityMonitor's HookManager, a global mouse hook that no registry serves:
// it sees only the mouse buttons pressed and released in this program's own windows.
using System.Windows.Forms;

namespace Gma.UserActivityMonitor
{
    public static class HookManager
    {
        private static MouseEventHandler s_mouseDown;
        private static MouseEventHandler s_mouseUp;
        private static MouseFilter s_filter;

        /// <summary>
        /// A button pressed; the point is in screen coordinates.
        /// </summary>
        public static event MouseEventHandler MouseDown
        {
            add
            {
                AddFilter();
                s_mouseDown += value;
            }
            remove { s_mouseDown -= value; }
        }

        /// <summary>
        /// A button released; the point is in screen coordinates.
        /// </summary>
        public static event MouseEventHandler MouseUp
        {
            add
            {
                AddFilter();
                s_mouseUp += value;
            }
            remove { s_mouseUp -= value; }
        }

        private static void AddFilter()
        {
            if (s_filter == null)
            {
                s_filter = new MouseFilter();
                Application.AddMessageFilter(s_filter);
            }
        }

        private static void Raise(MouseEventHandler handler, MouseButtons button)
        {
            var p = Control.MousePosition;
            handler?.Invoke(null, new MouseEventArgs(button, 1, p.X, p.Y, 0));
        }

        private class MouseFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                switch (m.Msg)
                {
                    case 0x201: Raise(s_mouseDown, MouseButtons.Left); break;
                    case 0x202: Raise(s_mouseUp, MouseButtons.Left); break;
                    case 0x204: Raise(s_mouseDown, MouseButtons.Right); break;
                    case 0x205: Raise(s_mouseUp, MouseButtons.Right); break;
                    case 0x207: Raise(s_mouseDown, MouseButtons.Middle); break;
                    case 0x208: Raise(s_mouseUp, MouseButtons.Middle); break;
                }
                return false;
            }
        }
    }
}
