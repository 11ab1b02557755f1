using System.Windows.Forms;
using ZalteVex.Framework;

namespace ZalteVex.Example
{
    /// <summary>
    /// The user control that sits in the docking window.
    /// </summary>
    public class LegendControl : UserControl, IDockableWindowDef
    {
    }
}
