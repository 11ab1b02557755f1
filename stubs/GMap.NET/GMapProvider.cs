// Stand-in for GMap.NET, a map control library that no registry serves: the view in Web Mercator, no tiles, no drawing.
namespace GMap.NET.WindowsForms
{
    public class GMapProvider
    {
        public MercatorProjection Projection { get; } = new MercatorProjection();
    }
}
