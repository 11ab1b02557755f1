/*
 * Immutable event data giving a layer's title and whether it is now visible, both fixed by the
 * constructor.
 */
using System;

namespace ZalteVex.Framework
{
    /// <summary>
    /// 图层显隐变化的参数
    /// </summary>
    public class TocUpdateEventArgs : EventArgs
    {
        public TocUpdateEventArgs(string title, bool visible)
        {
            Title = title;
            Visible = visible;
        }

        public string Title { get; }

        public bool Visible { get; }
    }
}
