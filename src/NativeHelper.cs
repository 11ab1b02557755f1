/*
 * Declares user32 window functions for P/Invoke, most of them taking window handles as int.
 * GetWindow asks a window to paint itself into a new bitmap the size of its screen rectangle. Rect
 * supplies the RECT layout that the rectangle calls fill in.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ZalteVex.Framework
{
    /// <summary>
    /// user32的窗口操作
    /// </summary>
    public static class NativeHelper
    {
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(int hWnd, out Rect lpRect);

        [DllImport("user32.dll")]
        public static extern bool GetClientRect(int hWnd, out Rect lpRect);

        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(int hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        public static extern int SetParent(int hWndChild, int hWndNewParent);

        [DllImport("user32.dll")]
        public static extern bool ShowWindowAsync(int hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern IntPtr SetActiveWindow(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        /// <summary>
        /// System.Drawing.Point holds two ints, which matches the POINT that WindowFromPoint takes
        /// by value.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(Point point);

        [DllImport("user32.dll")]
        private static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

        /// <summary>
        /// 用PrintWindow把窗口画到与窗口矩形同样大小的位图上
        /// </summary>
        public static Bitmap GetWindow(IntPtr hWnd)
        {
            Rect rect;
            // Width and height are Right−Left and Bottom−Top in screen pixels: a rect of
            // 100,50,900,650 gives an 800×600 bitmap.
            GetWindowRect(hWnd.ToInt32(), out rect);
            var bmp = new Bitmap(rect.Right - rect.Left, rect.Bottom - rect.Top);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The Graphics cannot be drawn on while the HDC is held, and the HDC must be
                // released before the using block disposes g.
                IntPtr hdc = g.GetHdc();
                // Flags 0 captures the whole window, frame included; the result is not checked, so
                // the bitmap is returned either way.
                PrintWindow(hWnd, hdc, 0);
                g.ReleaseHdc(hdc);
            }
            // The caller owns the returned bitmap and must dispose it.
            return bmp;
        }
    }
}
