// Stand-in for GMap.NET, a map control library that no registry serves: the view in Web Mercator, no tiles, no drawing.
namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; }

        public double Lng { get; }
    }
}
