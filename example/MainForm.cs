/*
 * Hosts a Google Earth application in a filling panel through GoogleEarthControl, beside a GMap
 * view and a dockable legend window. The constructor sends the control's layer and extent events
 * to the console. On Shown it positions the view, hides the rivers layer and, a second later,
 * queues a zoom to a small envelope. Any extent update closes the form, which ends Main.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using EARTHLib;
using GMap.NET.WindowsForms;
using TD.SandDock;
using ZalteVex.Framework;
using ZalteVex.Geomtry;

namespace ZalteVex.Example
{
    /// <summary>
    /// A main form with Google Earth (the stand-in), a docking window and a GMap control; it closes after the first extent update.
    /// </summary>
    public class MainForm : Form, IApplication
    {
        private readonly Panel panel = new Panel { Dock = DockStyle.Fill };
        private readonly GMapControl map = new GMapControl { Dock = DockStyle.Right, Width = 300 };
        private readonly DockableWindow dockWindow = new DockableWindow { Dock = DockStyle.Left };

        public MainForm()
        {
            Text = "ZalteVex.Framework example";
            ClientSize = new System.Drawing.Size(900, 500);
            // WinForms docks controls from the end of the collection backwards, so the map and
            // dock window take their edges first and the Fill panel gets the space that is left.
            Controls.Add(panel);
            Controls.Add(map);
            Controls.Add(dockWindow);
            var legend = new LegendControl();
            dockWindow.Controls.Add(legend);
            new DockableWindowHelper<LegendControl>(this, legend, (s, e) => Console.WriteLine("Legend window loaded")).RegisterEvent();

            var ge = new ApplicationGEClass(new FeatureGEClass("roads"), new FeatureGEClass("rivers"), new FeatureGEClass("temp marks"));
            MapControl = new GoogleEarthControl(ge, panel);
            MapControl.OnTocUpdated += (s, e) => Console.WriteLine($"Layer {e.Title} visible: {e.Visible}");
            MapControl.OnExtentUpdated += (s, e) =>
            {
                Console.WriteLine($"Extent: N {e.North:F4} S {e.South:F4} E {e.East:F4} W {e.West:F4}");
                Close();
            };
            Shown += MainForm_Shown;
        }

        public Form Form => this;

        public GoogleEarthControl MapControl { get; }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            MapControl.GEPositioning(116.404, 39.915, 5000);
            MapControl.SetLayerVisible(new List<string> { "rivers" }, false);
            Console.WriteLine("Layers: " + string.Join(", ", MapControl.GetLayers().ConvertAll(f => f.Name)));
            Console.WriteLine($"Resolution: {MapControl.GetResolution()} degrees per pixel");
            dockWindow.Open();
            map.CenterAt(116.404, 39.915);
            Console.WriteLine($"GMap scale: 1:{Math.Round(map.GetMapScale())}");
            // ContinueWith runs on a thread-pool thread, so the zoom goes through
            // InvokeIfRequired; the envelope spans 0.2 by 0.2 degrees around the point set above.
            Task.Delay(1000).ContinueWith(t => this.InvokeIfRequired((MethodInvoker)(() =>
                MapControl.ZoomToExtent(new Envelope { XMin = 116.3, YMin = 39.8, XMax = 116.5, YMax = 40.0 }))));
        }

        /// <summary>
        /// WinForms needs the UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
