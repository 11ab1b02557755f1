/*
 * Tests the GMapControl extension methods on an 800×600 map. It checks fitting an extent, centring
 * with and without the GCJ-02 shift, and the scale figures derived from the view area.
 */
using System;
using GMap.NET;
using GMap.NET.WindowsForms;
using Xunit;
using ZalteVex.Geomtry;

namespace ZalteVex.Framework.Tests
{
    public class GMapControlExtensionTests
    {
        private readonly GMapControl map = new GMapControl { Width = 800, Height = 600 };

        [Fact]
        public void ZoomToExtentShowsTheWholeExtentAtAWholeZoom()
        {
            // Envelope X is longitude and Y is latitude; the view must contain the whole box at a
            // whole zoom, centred on its middle, 116.5.
            map.ZoomToExtent(new Envelope { XMin = 116, YMin = 39, XMax = 117, YMax = 40 });

            var view = map.ViewArea;
            Assert.Equal(Math.Floor(map.Zoom), map.Zoom);
            Assert.True(view.Left <= 116 && view.Right >= 117 && view.Bottom <= 39 && view.Top >= 40);
            Assert.Equal(116.5, map.Position.Lng, 9);
        }

        [Fact]
        public void CenterAtShiftsToGcj02InsideChinaOnly()
        {
            // Arguments are longitude, then latitude. By default a point in China is shifted, so
            // 116.404, 39.915 lands at 116.41024450, 39.91640428, and the zoom becomes 15.
            map.CenterAt(116.404, 39.915);
            Assert.Equal(new[] { 39.91640428, 116.41024450 }, new[] { Math.Round(map.Position.Lat, 8), Math.Round(map.Position.Lng, 8) });
            Assert.Equal(15, map.Zoom);

            map.CenterAt(116.404, 39.915, false);
            Assert.Equal(new PointLatLng(39.915, 116.404), map.Position);

            // Paris lies outside China, so its point is kept as given.
            map.SetZoomAndCenter(2.35, 48.85, 10);
            Assert.Equal(new PointLatLng(48.85, 2.35), map.Position);
            Assert.Equal(10, map.Zoom);
        }

        [Fact]
        public void ScaleAndResolutionFollowTheViewArea()
        {
            map.SetZoomAndCenter(2.35, 48.85, 10);
            var view = map.ViewArea;
            // Metres per pixel: the great-circle length of the top edge, turned from kilometres
            // into metres, over the 800-pixel width.
            double metres = map.MapProvider.Projection.GetDistance(new PointLatLng(view.Top, view.Left), new PointLatLng(view.Top, view.Right)) * 1000 / 800;

            Assert.Equal(metres, map.GetMetersInPixel(), 9);
            // 0.0002645833… is 0.0254 / 96, the metres in one pixel at 96 dots per inch, so the
            // scale is ground metres per screen metre.
            Assert.Equal(metres / 0.0002645833333333333, map.GetMapScale(), 6);
            Assert.Equal(view.WidthLng / 800, map.GetResolution(), 12);

            // Once the map is taller than it is wide, the left edge over the 600-pixel height sets
            // metres per pixel, so the longer side decides.
            map.Width = 200;
            view = map.ViewArea;
            double tall = map.MapProvider.Projection.GetDistance(new PointLatLng(view.Top, view.Left), new PointLatLng(view.Bottom, view.Left)) * 1000 / 600;
            Assert.Equal(tall, map.GetMetersInPixel(), 9);
        }
    }
}
