using System.Windows.Forms;
using ZalteVex.Framework;

namespace ZalteVex.Framework.Tests
{
    public class LegendControl : UserControl, IDockableWindowDef
    {
    }
}
