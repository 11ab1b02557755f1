/*
 * The host program implements this to hand the framework its main form and its GoogleEarthControl.
 */
using System.Windows.Forms;

namespace ZalteVex.Framework
{
    /// <summary>
    /// 主程序，由库的调用者实现
    /// </summary>
    public interface IApplication
    {
        Form Form { get; }

        GoogleEarthControl MapControl { get; }
    }
}
