/*
 * Immutable pair of double coordinates, fixed by the constructor with no range check.
 */
namespace ZalteVex.Geomtry
{
    /// <summary>
    /// 双精度坐标点
    /// </summary>
    public class DoublePoint
    {
        public DoublePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
