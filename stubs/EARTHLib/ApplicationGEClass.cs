// Stand-in for Google Earth's COM API (EARTHLib), which no registry serves: just enough for ZalteVex.Framework to run.
using System;
using System.Windows.Forms;

namespace EARTHLib
{
    /// <summary>
    /// A Google Earth that keeps one camera and a Temporary Places folder, and draws nothing.
    /// </summary>
    public class ApplicationGEClass : ApplicationGE
    {
        private const double EarthRadius = 6378137.0;

        private readonly FeatureGEClass m_temporaryPlaces;
        private readonly Form m_mainWindow = new Form();
        private readonly Control m_renderWindow = new Control();
        private CameraInfoGE m_camera = new CameraInfoGEClass { Range = 10000000 };
        private int m_online = 1;

        public ApplicationGEClass(params FeatureGEClass[] temporaryPlaces)
        {
            m_temporaryPlaces = new FeatureGEClass("Temporary Places", temporaryPlaces);
            m_mainWindow.Controls.Add(m_renderWindow);
        }

        public int IsInitialized()
        {
            // Always 1 here, whereas Google Earth gives 0 until it has finished starting.
            return 1;
        }

        public int IsOnline()
        {
            return m_online;
        }

        public void Logout()
        {
            m_online = 0;
        }

        public int GetMainHwnd()
        {
            return m_mainWindow.Handle.ToInt32();
        }

        public int GetRenderHwnd()
        {
            return m_renderWindow.Handle.ToInt32();
        }

        /// <summary>
        /// The view around the focus point: half-size Range * tan(30 degrees) metres.
        /// </summary>
        public ViewExtentsGE ViewExtents
        {
            get
            {
                // Derived from the focus point and range alone, ignoring tilt and azimuth, whereas
                // Google Earth reports the area it actually shows.
                double halfLat = m_camera.Range * Math.Tan(Math.PI / 6) / EarthRadius * 180 / Math.PI;
                double halfLon = halfLat / Math.Cos(m_camera.FocusPointLatitude * Math.PI / 180);
                return new ViewExtentsGEClass(m_camera.FocusPointLatitude + halfLat, m_camera.FocusPointLatitude - halfLat,
                    m_camera.FocusPointLongitude + halfLon, m_camera.FocusPointLongitude - halfLon);
            }
        }

        /// <summary>
        /// Maps x and y in -1..1 (y up) onto the view.
        /// </summary>
        public PointOnTerrainGE GetPointOnTerrainFromScreenCoords(double screen_x, double screen_y)
        {
            ViewExtentsGE view = ViewExtents;
            return new PointOnTerrainGEClass((view.North + view.South) / 2 + screen_y * (view.North - view.South) / 2,
                (view.East + view.West) / 2 + screen_x * (view.East - view.West) / 2);
        }

        public CameraInfoGE GetCamera(int considerTerrain)
        {
            return new CameraInfoGEClass(m_camera);
        }

        /// <summary>
        /// Speed is ignored and the camera jumps at once, whereas Google Earth flies there at that
        /// speed.
        /// </summary>
        public void SetCamera(CameraInfoGE camera, double speed)
        {
            m_camera = new CameraInfoGEClass(camera);
        }

        public void SetCameraParams(double lat, double lon, double alt, AltitudeModeGE altMode, double range, double tilt, double azimuth, double speed)
        {
            m_camera = new CameraInfoGEClass
            {
                FocusPointLatitude = lat,
                FocusPointLongitude = lon,
                FocusPointAltitude = alt,
                FocusPointAltitudeMode = altMode,
                Range = range,
                Tilt = tilt,
                Azimuth = azimuth
            };
        }

        public FeatureGE GetTemporaryPlaces()
        {
            return m_temporaryPlaces;
        }
    }
}
