// Stand-in for GMap.NET, a map control library that no registry serves: the view in Web Mercator, no tiles, no drawing.
namespace GMap.NET
{
    public struct RectLatLng
    {
        /// <summary>
        /// Takes four edges, unlike GMap.NET, which takes a corner and a size.
        /// </summary>
        public RectLatLng(double top, double left, double bottom, double right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        public double Top { get; }

        public double Left { get; }

        public double Bottom { get; }

        public double Right { get; }

        public double WidthLng => Right - Left;

        public double HeightLat => Top - Bottom;
    }
}
