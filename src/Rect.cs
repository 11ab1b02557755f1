/*
 * Four int edges in the same order as Win32 RECT, so sequential layout lets GetWindowRect and
 * GetClientRect fill it directly.
 */
using System.Runtime.InteropServices;

namespace ZalteVex.Framework
{
    /// <summary>
    /// 窗口矩形，与Win32的RECT布局相同
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
