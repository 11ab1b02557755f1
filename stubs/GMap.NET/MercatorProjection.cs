// Stand-in for GMap.NET, a map control library that no registry serves: the view in Web Mercator, no tiles, no drawing.
using System;

namespace GMap.NET
{
    /// <summary>
    /// Web Mercator with 256-pixel tiles, 2^zoom tiles across.
    /// </summary>
    public class MercatorProjection
    {
        private const double EarthRadiusKm = 6378.137;

        public (double X, double Y) FromLatLngToPixel(PointLatLng p, double zoom)
        {
            double size = 256 * Math.Pow(2, zoom);
            double sinLat = Math.Sin(p.Lat * Math.PI / 180);
            double x = (p.Lng + 180) / 360 * size;
            double y = (0.5 - Math.Log((1 + sinLat) / (1 - sinLat)) / (4 * Math.PI)) * size;
            return (x, y);
        }

        public PointLatLng FromPixelToLatLng(double x, double y, double zoom)
        {
            double size = 256 * Math.Pow(2, zoom);
            double lat = 90 - 360 * Math.Atan(Math.Exp((y / size - 0.5) * 2 * Math.PI)) / Math.PI;
            return new PointLatLng(lat, x / size * 360 - 180);
        }

        /// <summary>
        /// Great-circle distance in kilometres.
        /// </summary>
        public double GetDistance(PointLatLng p1, PointLatLng p2)
        {
            double lat1 = p1.Lat * Math.PI / 180;
            double lat2 = p2.Lat * Math.PI / 180;
            double dLat = lat2 - lat1;
            double dLng = (p2.Lng - p1.Lng) * Math.PI / 180;
            double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLng / 2), 2);
            return 2 * EarthRadiusKm * Math.Asin(Math.Sqrt(h));
        }
    }
}
