/*
 * Shifts WGS-84 latitude and longitude to GCJ-02, and returns points outside a fixed rectangle
 * unchanged. Inside the rectangle, two series in the offsets from longitude 105 and latitude 35
 * give shifts in metres. Each shift is turned into degrees with the Krasovsky ellipsoid's
 * curvature radii at that latitude and added to the input.
 */
using System;

namespace ZalteVex.Geomtry
{
    /// <summary>
    /// 坐标系转换
    /// </summary>
    public static class GpsBdCoordConverter
    {
        private const double pi = Math.PI;

        /// <summary>
        /// 克拉索夫斯基椭球长半轴
        /// </summary>
        private const double a = 6378245.0;

        /// <summary>
        /// 克拉索夫斯基椭球偏心率平方
        /// </summary>
        private const double ee = 0.00669342162296594323;

        /// <summary>
        /// WGS-84 转 GCJ-02（火星坐标），中国以外的点原样返回
        /// </summary>
        public static Gps gps84_To_Gcj02(double lat, double lon)
        {
            if (outOfChina(lat, lon))
            {
                return new Gps(lat, lon);
            }
            // Both series take the longitude offset first: at lat 35, lon 105 both offsets are 0,
            // every sine vanishes, and the series give −100 and 300.
            double dLat = transformLat(lon - 105.0, lat - 35.0);
            double dLon = transformLon(lon - 105.0, lat - 35.0);
            double radLat = lat / 180.0 * pi;
            double magic = Math.Sin(radLat);
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            // a(1−e²)/magic^1.5 is the meridian radius of curvature, so this turns a north shift
            // in metres into degrees of latitude.
            dLat = (dLat * 180.0) / ((a * (1 - ee)) / (magic * sqrtMagic) * pi);
            // a/√magic times cos(lat) is the radius of the parallel, so this turns an east shift
            // in metres into degrees of longitude.
            dLon = (dLon * 180.0) / (a / sqrtMagic * Math.Cos(radLat) * pi);
            return new Gps(lat + dLat, lon + dLon);
        }

        private static bool outOfChina(double lat, double lon)
        {
            // A plain rectangle with strict comparisons, so a point exactly on an edge counts as
            // inside.
            return lon < 72.004 || lon > 137.8347 || lat < 0.8293 || lat > 55.8271;
        }

        private static double transformLat(double x, double y)
        {
            double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(y * pi) + 40.0 * Math.Sin(y / 3.0 * pi)) * 2.0 / 3.0;
            ret += (160.0 * Math.Sin(y / 12.0 * pi) + 320 * Math.Sin(y * pi / 30.0)) * 2.0 / 3.0;
            return ret;
        }

        private static double transformLon(double x, double y)
        {
            double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(x * pi) + 40.0 * Math.Sin(x / 3.0 * pi)) * 2.0 / 3.0;
            ret += (150.0 * Math.Sin(x / 12.0 * pi) + 300.0 * Math.Sin(x / 30.0 * pi)) * 2.0 / 3.0;
            return ret;
        }
    }
}
