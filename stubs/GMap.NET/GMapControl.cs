// Stand-in for GMap.NET, a map control library that no registry serves: the view in Web Mercator, no tiles, no drawing.
using System.Linq;
using System.Windows.Forms;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// A map view: the area it shows follows from Position, Zoom and its size.
    /// </summary>
    public class GMapControl : UserControl
    {
        private const int MaxZoom = 22;

        public PointLatLng Position { get; set; }

        public double Zoom { get; set; }

        public GMapProvider MapProvider { get; } = new GMapProvider();

        public RectLatLng ViewArea
        {
            get
            {
                var centre = MapProvider.Projection.FromLatLngToPixel(Position, Zoom);
                PointLatLng topLeft = MapProvider.Projection.FromPixelToLatLng(centre.X - Width / 2.0, centre.Y - Height / 2.0, Zoom);
                PointLatLng bottomRight = MapProvider.Projection.FromPixelToLatLng(centre.X + Width / 2.0, centre.Y + Height / 2.0, Zoom);
                return new RectLatLng(topLeft.Lat, topLeft.Lng, bottomRight.Lat, bottomRight.Lng);
            }
        }

        /// <summary>
        /// Centres on the route's bounding box at the largest whole zoom at which the box fits.
        /// </summary>
        public void ZoomAndCenterRoute(MapRoute route)
        {
            var box = new RectLatLng(route.Points.Max(p => p.Lat), route.Points.Min(p => p.Lng), route.Points.Min(p => p.Lat), route.Points.Max(p => p.Lng));
            int zoom = 0;
            while (zoom < MaxZoom && Fits(box, zoom + 1))
            {
                zoom++;
            }
            Position = new PointLatLng((box.Top + box.Bottom) / 2, (box.Left + box.Right) / 2);
            Zoom = zoom;
        }

        private bool Fits(RectLatLng box, int zoom)
        {
            var topLeft = MapProvider.Projection.FromLatLngToPixel(new PointLatLng(box.Top, box.Left), zoom);
            var bottomRight = MapProvider.Projection.FromLatLngToPixel(new PointLatLng(box.Bottom, box.Right), zoom);
            return bottomRight.X - topLeft.X <= Width && bottomRight.Y - topLeft.Y <= Height;
        }
    }
}
