/*
 * Holds one latitude and longitude pair, set once by the constructor and read back through two
 * getters; nothing here checks, changes or converts the values.
 */
namespace ZalteVex.Geomtry
{
    /// <summary>
    /// 经纬度坐标
    /// </summary>
    public class Gps
    {
        private double wgLat;
        private double wgLon;

        public Gps(double wgLat, double wgLon)
        {
            this.wgLat = wgLat;
            this.wgLon = wgLon;
        }

        public double getWgLat()
        {
            return wgLat;
        }

        public double getWgLon()
        {
            return wgLon;
        }
    }
}
