// Stand-in for GMap.NET, a map control library that no registry serves: the view in Web Mercator, no tiles, no drawing.
using System.Collections.Generic;

namespace GMap.NET
{
    public class MapRoute
    {
        public MapRoute(IEnumerable<PointLatLng> points, string name)
        {
            Points = new List<PointLatLng>(points);
            Name = name;
        }

        public List<PointLatLng> Points { get; }

        public string Name { get; }
    }
}
