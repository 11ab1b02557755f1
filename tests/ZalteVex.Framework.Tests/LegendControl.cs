/*
 * Empty IDockableWindowDef control that the tests place in dockable windows.
 */
using System.Windows.Forms;

namespace ZalteVex.Framework.Tests
{
    public class LegendControl : UserControl, IDockableWindowDef
    {
    }
}
