/*
 * Settable north, south, east and west bounds of a view; nothing checks that North is at least
 * South.
 */
using System;

namespace ZalteVex.Framework
{
    /// <summary>
    /// GoogleEarth视图范围变化的参数
    /// </summary>
    public class ViewExtentGEChangedArgs : EventArgs
    {
        public double North { get; set; }

        public double South { get; set; }

        public double East { get; set; }

        public double West { get; set; }
    }
}
