/*
 * Tests GoogleEarthControl against the EARTHLib stub with three layers under its temporary places,
 * collecting every extent and table-of-contents event the control raises. Each test gets a fresh
 * form, panel and control, and Dispose quits Google Earth and closes the form afterwards. Tests
 * that wait on the extent timer pump messages through Pump. The assembly attribute runs the tests
 * one at a time, so shown forms and pumped loops never overlap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using EARTHLib;
using Xunit;
using ZalteVex.Geomtry;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalteVex.Framework.Tests
{
    public class GoogleEarthControlTests : IDisposable
    {
        private readonly Form form = new Form { Text = "map" };
        private readonly Panel panel = new Panel { Width = 400, Height = 300 };
        /// <summary>
        /// The layer lists and visibility arrays below all follow this order: roads, rivers, Temp
        /// marks.
        /// </summary>
        private readonly ApplicationGEClass ge = new ApplicationGEClass(new FeatureGEClass("roads"), new FeatureGEClass("rivers"), new FeatureGEClass("Temp marks"));
        private readonly GoogleEarthControl control;
        private readonly List<ViewExtentGEChangedArgs> extents = new List<ViewExtentGEChangedArgs>();
        private readonly List<TocUpdateEventArgs> tocs = new List<TocUpdateEventArgs>();

        public GoogleEarthControlTests()
        {
            form.Controls.Add(panel);
            form.Show();
            control = new GoogleEarthControl(ge, panel, true);
            control.OnExtentUpdated += (s, e) => extents.Add(e);
            control.OnTocUpdated += (s, e) => tocs.Add(e);
        }

        public void Dispose()
        {
            control.QuitGoogleEarth();
            form.Dispose();
        }

        /// <summary>
        /// Runs Application.DoEvents until the time is up or done returns true, so that timers and
        /// marshalled calls can run on this thread; a timeout is not a failure and is left to the
        /// asserts.
        /// </summary>
        internal static void Pump(int milliseconds, Func<bool> done = null)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds && (done == null || !done()))
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Finds a layer by exact name among the temporary places' children; Single throws if none
        /// or several match.
        /// </summary>
        private FeatureGE Layer(string name)
        {
            return ge.GetTemporaryPlaces().GetChildren().Single(f => f.Name == name);
        }

        [Fact]
        public void TimerRaisesExtentUpdatedWhenTheViewMoves()
        {
            // A first second passes with no move, so any later event comes from the repositioning.
            Pump(1000);
            control.GEPositioning(116.4, 39.9, 50000);
            Pump(3000, () => extents.Count > 0);

            var view = ge.ViewExtents;
            // Exactly one event is expected, carrying the extents Google Earth reports now.
            var e = Assert.Single(extents);
            Assert.Equal(new[] { view.North, view.South, view.East, view.West }, new[] { e.North, e.South, e.East, e.West });
        }

        [Fact]
        public void MovesBelowOnePercentRaiseNoExtentUpdate()
        {
            control.GEPositioning(116.4, 39.9, 50000);
            Pump(700);
            // Neither move may raise an event: the first comes before the timer has run, and this
            // 0.001-degree shift should fall under the one-percent threshold.
            control.GEPositioning(116.401, 39.901, 50000);
            Pump(1200);

            Assert.Empty(extents);
        }

        [Fact]
        public void GEPositioningMovesTheCameraToThePoint()
        {
            control.GEPositioning(116.4, 39.9, 2000);

            var camera = ge.GetCamera(1);
            Assert.Equal(new[] { 116.4, 39.9, 2000 }, new[] { camera.FocusPointLongitude, camera.FocusPointLatitude, camera.Range });
        }

        [Fact]
        public void ZoomToExtentTakesTheWidthOfAWideExtentAndTheDiagonalOfATallOne()
        {
            // The expected camera range is half the chosen distance over tan 15°, with pi taken as
            // 3.14.
            double tan15 = Math.Tan(15 * 3.14 / 180);

            // An extent 2 degrees wide by 1 high counts as wide. The width along latitude 39, from
            // longitude 116 to 118, sets the distance, and the camera centres on 117, 39.5.
            control.ZoomToExtent(new Envelope { XMin = 116, YMin = 39, XMax = 118, YMax = 40 });
            var camera = ge.GetCamera(1);
            Assert.Equal(new[] { 117, 39.5 }, new[] { camera.FocusPointLongitude, camera.FocusPointLatitude });
            Assert.Equal(control.GetDistance(39, 116, 39, 118) / 2 / tan15, camera.Range, 6);

            // An extent 1 wide by 2 high counts as tall, so the diagonal from (39, 116) to (41,
            // 117) sets the range.
            control.ZoomToExtent(new Envelope { XMin = 116, YMin = 39, XMax = 117, YMax = 41 });
            Assert.Equal(control.GetDistance(39, 116, 41, 117) / 2 / tan15, ge.GetCamera(1).Range, 6);
        }

        [Fact]
        public void GetDistanceGivesMetresAlongTheGreatCircle()
        {
            // Arguments are lat, lon, lat, lon. One degree along the equator is 2π × 6378137 / 360
            // = 111319.4908, and the exact match needs the result rounded to two decimals.
            Assert.Equal(111319.49, control.GetDistance(0, 0, 0, 1));
        }

        [Fact]
        public void SetLayerVisibleByNameHidesTheLayerAndUpdatesTheToc()
        {
            // Only the named layer changes, to Visibility 0, and one TOC event reports its title
            // with Visible false.
            control.SetLayerVisible("roads", false);

            Assert.Equal(0, Layer("roads").Visibility);
            Assert.Equal(1, Layer("rivers").Visibility);
            var toc = Assert.Single(tocs);
            Assert.Equal(("roads", false), (toc.Title, toc.Visible));
        }

        [Fact]
        public void SetLayerVisibleByListTouchesOnlyTheNamedLayersInBothForms()
        {
            control.SetLayerVisible(new List<string> { "roads", "Temp marks" }, false);
            Assert.Equal(new[] { 0, 1, 0 }, control.GetAllLayers().Select(f => f.Visibility));

            control.SetLayerVisible(new List<string> { "roads" }, 1);
            Assert.Equal(new[] { 1, 1, 0 }, control.GetAllLayers().Select(f => f.Visibility));
            // There is one TOC event per listed layer, in list order, across both calls; the int 1
            // reports as Visible true.
            Assert.Equal(new[] { ("roads", false), ("Temp marks", false), ("roads", true) }, tocs.Select(t => (t.Title, t.Visible)));
        }

        [Fact]
        public void GetLayersLeavesOutTempNamesThatGetAllLayersKeeps()
        {
            // GetLayer matches one name; GetLayers drops the Temp marks layer that GetAllLayers
            // keeps.
            Assert.Equal(new[] { "rivers" }, control.GetLayer("rivers").Select(f => f.Name));
            Assert.Equal(new[] { "roads", "rivers" }, control.GetLayers().Select(f => f.Name));
            Assert.Equal(new[] { "roads", "rivers", "Temp marks" }, control.GetAllLayers().Select(f => f.Name));
        }

        [Fact]
        public void GetResolutionIsDegreesOfLongitudePerPanelPixel()
        {
            var view = ge.ViewExtents;
            // Degrees of longitude across the view divided by the 400-pixel panel width.
            Assert.Equal((view.East - view.West) / 400, control.GetResolution(), 12);
        }

        [Fact]
        public void QuitGoogleEarthLogsOut()
        {
            control.QuitGoogleEarth();

            Assert.Equal(0, ge.IsOnline());
        }

        [Fact]
        public void ExtentCheckOutlivesAGoogleEarthThatIsGone()
        {
            // Every call on this proxy throws COMException, as on a Google Earth whose process has
            // ended.
            var gone = new ListeningControl((ApplicationGE)new GoneGoogleEarth().GetTransparentProxy(), panel);

            var error = Record.Exception(() => gone.Tick());

            // Quitting is outside Record.Exception, so it must not throw either for the test to
            // pass.
            gone.QuitGoogleEarth();
            Assert.Null(error);
        }

        private class ListeningControl : GoogleEarthControl
        {
            public ListeningControl(ApplicationGE applicationGE, Panel googleEarthPanel) : base(applicationGE, googleEarthPanel)
            {
            }

            /// <summary>
            /// Exposes the protected RaiseGeEvent so that a test can run one extent check without
            /// waiting for the timer.
            /// </summary>
            public void Tick()
            {
                RaiseGeEvent();
            }
        }

        /// <summary>
        /// A Google Earth whose process has exited: every call fails as COM does then.
        /// </summary>
        private class GoneGoogleEarth : RealProxy
        {
            public GoneGoogleEarth() : base(typeof(ApplicationGE))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                // A ReturnMessage that holds an exception makes the transparent proxy throw it to
                // the caller.
                return new ReturnMessage(new COMException("The RPC server is unavailable."), (IMethodCallMessage)msg);
            }
        }

        [Fact]
        public void FeatureInfoCopiesAFeature()
        {
            var roads = Layer("roads");
            roads.Highlight();
            roads.Visibility = 0;

            // The roads layer was highlighted and hidden first, so the copied flags have known
            // values.
            var info = new FeatureInfo(roads);

            Assert.Equal(("roads", 0, 1, 0), (info.Name, info.Visibility, info.Highlighted, info.HasView));
            Assert.Same(ge.GetTemporaryPlaces(), info.GetParent());
            // Assert.Same here means parent and children are the source feature's own objects, not
            // copies.
            Assert.Same(roads.GetChildren(), info.GetChildren());
            // The name-and-bool constructor turns false into Visibility 0.
            var made = new FeatureInfo("rivers", false);
            Assert.Equal(("rivers", 0), (made.Name, made.Visibility));
        }
    }
}
