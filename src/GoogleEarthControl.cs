/*
 * Embeds a Google Earth COM application in a WinForms Panel and drives it from there. Creation
 * kills any running googleearth process, creates the COM object, moves its render window into the
 * panel and starts a 500 ms UI timer that raises OnExtentUpdated when the view moves. The panel's
 * SizeChanged keeps the Google Earth main window sized to the panel. The shared ge, gehwnd and
 * flag fields link start-up, polling, resizing, the global mouse hooks and QuitGoogleEarth. Hooked
 * clicks on the render window are turned into panel coordinates on a worker task and raised as
 * MouseDown and MouseUp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using EARTHLib;
using ZalteVex.Geomtry;
using Microsoft.Win32;
using Timer = System.Windows.Forms.Timer;

namespace ZalteVex.Framework
{
    /// <summary>
    /// 谷歌地球GoogleEarth的操作类
    /// </summary>
    public class GoogleEarthControl
    {
        /// <summary>
        /// 地球半径
        /// </summary>
        public const double EARTH_RADIUS = 6378137.0d;

        /// <summary>
        /// Window message and SetWindowPos values sent to the Google Earth windows through
        /// NativeHelper, under the names given here.
        /// </summary>
        private const int HWND_TOP = 0;
        private const int WM_COMMAND = 274;
        private const int WM_QUIT = 18;
        private const int WM_CLOSE = 16;
        private const int WM_DESTROY = 2;
        private const int WM_QT_PAINT = 49884;
        private const int WM_PAINT = 15;
        private const int WM_SIZE = 5;
        private const int SWP_FRAMECHANGED = 32;

        /// <summary>
        /// Stays null until LoadGoogleControl runs or an ApplicationGE is passed in. Every COM call
        /// below dereferences it, so Google Earth must be started first.
        /// </summary>
        private ApplicationGE ge = null;
        private Panel googleEarthPanel;
        /// <summary>
        /// Screen rectangle of the render window, written by ExportToImage before it sizes the
        /// capture.
        /// </summary>
        private Rect renderRECT = new Rect();
        /// <summary>
        /// Client rectangle of the render window, also filled by ExportToImage.
        /// </summary>
        private Rect cleintRECT = new Rect();
        /// <summary>
        /// When false, ResizeGoogleControl adds a screen-scaled offsetY to the main window height.
        /// </summary>
        private bool m_showGoogleLogo = false;
        /// <summary>
        /// Render window handle cached by LoadGoogleControl. The mouse hooks compare
        /// WindowFromPoint against it, and ResizeGoogleControl activates it. The ApplicationGE
        /// constructors never call LoadGoogleControl, so there it keeps its default value.
        /// </summary>
        private IntPtr gehwnd;

        /// <summary>
        /// Raised from RaiseGeEvent on the WinForms timer tick, which runs on the UI thread.
        /// </summary>
        public event EventHandler<ViewExtentGEChangedArgs> OnExtentUpdated;
        /// <summary>
        /// Raised by SetVisible for every feature whose visibility it sets, so a layer list can
        /// mirror the map.
        /// </summary>
        public event EventHandler<TocUpdateEventArgs> OnTocUpdated;
        /// <summary>
        /// Raised by LoadGoogleControl only after reparenting and resizing complete without
        /// throwing.
        /// </summary>
        public event EventHandler<EventArgs> OnGoogleEarthOpened;
        /// <summary>
        /// MouseDown and MouseUp carry panel-client pixel coordinates and are raised through the
        /// panel after a hooked click lands on the render window.
        /// </summary>
        public event EventHandler<MouseEventArgs> MouseDown;
        public event EventHandler<MouseEventArgs> MouseUp;
        public event EventHandler<MouseEventArgs> MouseMove;
        public event EventHandler<MouseEventArgs> MouseDoubelClick;
        /// <summary>
        /// Checked by the resize handler and QuitGoogleEarth before touching the COM windows.
        /// LoadGoogleControl sets it to false after a successful embed.
        /// </summary>
        private bool GEClosed = false;

        /// <summary>
        /// Set by QuitGoogleEarth, after which the timer tick disables the timer instead of
        /// polling. It is not cleared anywhere here, so a timer started after a quit turns itself
        /// off at its first tick.
        /// </summary>
        private bool m_quitGoogleEarth = false;

        /// <summary>
        /// Default caption, replaced with the owning form's Text by the panel constructor.
        /// </summary>
        private string m_text= "GoogleEarthControl";

        /// <summary>
        /// 主窗式
        /// </summary>
        private System.Windows.Forms.Form ActiveForm = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="googleEarthPanel">google earth wrapper control parent</param>
        public GoogleEarthControl(Panel googleEarthPanel,bool showlogo)
        {
            // Rewrites the Google Earth registry settings before the panel is wired up, so they
            // are in place for the next StartGoogleEarth.
            SetRegeditValue();
            this.googleEarthPanel = googleEarthPanel;
            m_showGoogleLogo = showlogo;
            // FindForm returns null if the panel is not yet on a form, and the next line would
            // then throw. The panel must therefore be parented before this constructor runs.
            ActiveForm = this.googleEarthPanel.FindForm();
            Text = ActiveForm.Text;
            // This is the only constructor that hooks resizing; it does not start Google Earth, so
            // StartGoogleEarth must be called afterwards.
            this.googleEarthPanel.SizeChanged += new EventHandler(googleEarthPanel_SizeChanged);
        }

        /// <summary>
        /// Only the panel constructor subscribes this handler, and it is also the only one that
        /// sets ActiveForm. A minimized form is skipped so the Google Earth window is not resized
        /// to the minimized dimensions.
        /// </summary>
        void googleEarthPanel_SizeChanged(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("GoogleEarthControl_SizeChanged");
           if(ActiveForm.WindowState == FormWindowState.Minimized)
               return;

            if (ge != null && !GEClosed)
            {
                // Resizes only while a live instance exists; before StartGoogleEarth, ge is null
                // and nothing happens.
                ResizeGoogleControl();
            }

        }
        /// <summary>
        /// Wraps an already created ApplicationGE and starts extent polling at once. ActiveForm,
        /// gehwnd and the SizeChanged handler are not set up here.
        /// </summary>
        public GoogleEarthControl(ApplicationGE applicationGE, Panel googleEarthPanel)
        {
            SetRegeditValue();
            ge = applicationGE;
            this.googleEarthPanel = googleEarthPanel;
            StartListenGE();
        }

        /// <summary>
        /// Runs the two-argument constructor first, so polling has already started when showlogo is
        /// applied.
        /// </summary>
        public GoogleEarthControl(ApplicationGE applicationGE, Panel googleEarthPanel,bool showlogo) :this(applicationGE,googleEarthPanel)
        {
            m_showGoogleLogo = showlogo;
        }

        public ApplicationGE GE
        {
            get { return ge; }
        }

        /// <summary>
        /// Degrees to radians; for example, 180 becomes π. Used by GetDistance.
        /// </summary>
        private double rad(double d)
        {
            return d * Math.PI / 180.0;
        }

        /// <summary>
        /// Sets the quit flag first so the next timer tick stops polling. It then logs out and
        /// closes the Google Earth windows, and always finishes with KillGoogleEarth, which waits
        /// up to about 3 s before killing the process.
        /// </summary>
        public void QuitGoogleEarth()
        {
            m_quitGoogleEarth = true;
            System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString()+"====Quit GoogleEarth====");
                       
            if (ge != null && !GEClosed)
            {
                try
                {
                    // Both calls return integers, and any value above zero is treated as true;
                    // logout is attempted only for an initialized, online session.
                    if (ge.IsInitialized() > 0 && ge.IsOnline() > 0)
                        ge.Logout();
                }
                catch (Exception ex)
                {

                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
                try
                {
                    // Hides the host form first. The render window is then put back under Google
                    // Earth's own main window before WM_CLOSE is posted to that main window.
                    ActiveForm.Hide();
                    NativeHelper.SetParent(ge.GetRenderHwnd(), ge.GetMainHwnd());
                    NativeHelper.PostMessage(ge.GetMainHwnd(), (uint)WM_CLOSE, 0, 0);
                    // Looks up a top-level window by that title alone (class null). A missing
                    // window returns IntPtr.Zero and the button search is skipped.
                    IntPtr dlgOwner = NativeHelper.FindWindow(null, "Google 地球");
                    if (dlgOwner != IntPtr.Zero)
                    {
                        // Searches the dialog for a Qt button box by class and window name. Each
                        // nested lookup stops quietly on IntPtr.Zero.
                        IntPtr dlgButtons = NativeHelper.FindWindowEx(dlgOwner, IntPtr.Zero, "QWidget", "qt_msgbox_buttonbox");
                        if (dlgButtons != IntPtr.Zero)
                        {
                            // Takes the first QWidget child of the button box, which is what this
                            // code treats as the cancel button.
                            IntPtr dlgCancelButton = NativeHelper.FindWindowEx(dlgButtons, IntPtr.Zero, "QWidget", null);
                            if (dlgCancelButton != IntPtr.Zero)
                            {
                                // Sent synchronously to that button's handle.
                                NativeHelper.SendMessage(dlgCancelButton.ToInt32(), 0x00F5, 0, 0);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
            // Runs even when ge is null or already closed, so any leftover googleearth process is
            // still ended.
            KillGoogleEarth();
      
        }

        /// <summary>
        /// 启动GoogleEarth
        /// </summary>
        public void StartGoogleEarth()
        {
           
            // Ends any existing googleearth process and pauses 100 ms before a new COM instance is
            // created. Polling starts only after LoadGoogleControl has assigned ge.
            KillGoogleEarth();
            Thread.Sleep(100);
            LoadGoogleControl();           
            StartListenGE();
         
        }

        /// <summary>
        /// Each call creates and enables a new WinForms Timer, so Tick and the events it raises run
        /// on the UI thread.
        /// </summary>
        private void StartListenGE()
        {
            checkGETimer = new Timer();
            checkGETimer.Interval = 500; //每500 毫秒检查一次
            checkGETimer.Tick += new EventHandler(checkGETimer_Tick);

            checkGETimer.Enabled = true;
        }

        /// <summary>
        /// Polls every 500 ms until QuitGoogleEarth sets m_quitGoogleEarth, then disables the timer
        /// on the next tick.
        /// </summary>
        private void checkGETimer_Tick(object sender, EventArgs e)
        {
            if (m_quitGoogleEarth)
            {
                checkGETimer.Enabled = false;
            }
            else
            {
               RaiseGeEvent();
            }
        }
        /// <summary>
        /// Last extent seen by RaiseGeEvent. Changes are measured against it, and it is replaced
        /// only when IsEqual reports a change.
        /// </summary>
        private EARTHLib.IViewExtentsGE m_viewExtentsGE;
        private Timer checkGETimer = null;

        /// <summary>
        /// Compares only the North-East corner. The extents match when East and North are
        /// identical, or when each differs by less than 1% of extent2's width or height. For
        /// example, with extent2 West 100 and East 110, an East shift of 0.05 (under 0.1) counts as
        /// equal. A null argument or any exception returns false, which callers treat as a change.
        /// </summary>
        private bool IsEqual(IViewExtentsGE extent1, IViewExtentsGE extent2)
        {
            try
            {
                if (extent1 == null || extent2 == null)
                    return false;

                if (extent1.East == extent2.East && extent1.North == extent2.North)
                    return true;

                // The tolerances come from the new extent's own span, so when zoomed in, the same
                // absolute move counts as a change more readily.
                if (Math.Abs(extent1.East - extent2.East) < Math.Abs(extent2.East - extent2.West) / 100.0 && Math.Abs(extent1.North - extent2.North) < Math.Abs(extent2.North - extent2.South) / 100.0)
                    return true;

                return false;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// 发起GoogleEarth-Extent发生变化的事件
        /// </summary>
        protected void RaiseGeEvent()
        {
            // Reads ge.ViewExtents again for each comparison and store, so the event carries the
            // freshly read values. Only COMException is caught here.
            try
            {
                if (m_viewExtentsGE == null)
                {
                    // The first tick only records a baseline, so no event fires until the view
                    // actually moves.
                    m_viewExtentsGE = ge.ViewExtents;
                }
                else
                {
                    if (!IsEqual(m_viewExtentsGE, ge.ViewExtents))
                    {
                        // The new extent becomes the baseline before the event fires, so handlers
                        // see the values that were just compared.
                        m_viewExtentsGE = ge.ViewExtents;
                        if (OnExtentUpdated != null)
                            OnExtentUpdated(this, new ViewExtentGEChangedArgs { South = m_viewExtentsGE.South, North = m_viewExtentsGE.North, East = m_viewExtentsGE.East, West = m_viewExtentsGE.West });
                    }

                }
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message+"\r\n"+e.StackTrace);
            }
        }

        /// <summary>
        /// 屏幕转GoogleEarth的坐标系
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public PointOnTerrainGE FromLocalToLngLat(double X, double Y)
        {
            // X and Y are pixels relative to the render window's top-left. They are mapped to the
            // -1..1 range that GetPointOnTerrainFromScreenCoords expects.
            DoublePoint pp = DetermineScreenCoordinates(X, Y);
            PointOnTerrainGE p = ge.GetPointOnTerrainFromScreenCoords(pp.X, pp.Y);
            return p;
        }

        /// <summary>
        /// 屏幕转GoogleEarth的坐标系
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public PointOnTerrainGE FromLocalToLngLat(System.Drawing.Point point)
        {
            // Point overload with the same mapping; the mouse hook tasks use it with panel-client
            // coordinates.
            DoublePoint pp = DetermineScreenCoordinates(point.X, point.Y);
            PointOnTerrainGE p = ge.GetPointOnTerrainFromScreenCoords(pp.X, pp.Y);
            return p;
        }

        #region 基础操作

        /// <summary>
        /// GE定位方法
        /// </summary>
        /// <param name="lon">当前中心点的当前经度值</param>
        /// <param name="lat">当前中心点的当前纬度值</param>
        /// <param name="range">当前相机距离地图中心点的范围(范围值越大，浏览的范围越大)</param>
        public void GEPositioning(double lon, double lat,double range=3000)
        {
            // Aims the camera at lon/lat with north up (Azimuth 0) and range metres, measured
            // relative to the ground. SetCamera animates the move at speed 0.6. Failures,
            // including a null ge, are only logged.
            try
            {
                var camera = ge.GetCamera(1);
                camera.FocusPointLongitude = lon;
                camera.FocusPointLatitude = lat;
                camera.Range = range;
                camera.Azimuth = 0;
                camera.FocusPointAltitudeMode = AltitudeModeGE.RelativeToGroundAltitudeGE;
                ge.SetCamera(camera, 0.6);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("GEPositioning :"+ex.Message);
            }
        }

        /// <summary>
        /// 放大视野到指定脚本，用于大比例尺图幅放大
        /// </summary>
        /// <param name="view"></param>
        public void ZoomToExtent(Envelope view)
        {
            // Fixed 15° field angle in radians, using 3.14 for π (about 0.2617). The Envelope is
            // read with X as longitude and Y as latitude, matching GetDistance's (lat, lng) order.
            double fieldAngle = 15*3.14/180;//视角大小，弧度
            double lineOfSight=0;

            double width = view.Width;
            double heist = view.Height;

            //如果图幅宽度大于高度，则选择宽度；反之，选择高度
            if (width > heist)
            {
                // When the envelope is wider than tall, the diagonal is computed and then replaced
                // by the bottom-edge width dis2, so the east-west span sets the range.
                lineOfSight = GetDistance(view.YMin, view.XMin, view.YMax, view.XMax);
                var dis2 = GetDistance(view.YMin, view.XMin, view.YMin, view.XMax);
                var dis3 = GetDistance(view.YMin, view.XMin, view.YMax, view.XMin);
                lineOfSight = dis2;
            }
            else
            {
                // When taller than wide (or square), the corner-to-corner diagonal sets the range.
                lineOfSight = GetDistance(view.YMin, view.XMin, view.YMax, view.XMax);
                var dis2 = GetDistance(view.YMin, view.XMin, view.YMin, view.XMax);
                var dis3 = GetDistance(view.YMin, view.XMin, view.YMax, view.XMin);             
            }

            //中心点经纬度
            var y = (view.YMin + view.YMax)/2;
            var x = (view.XMin + view.XMax)/2;

            // Uses half the chosen span, and range = r / tan(angle). For example, a 1000 m bottom
            // edge gives r = 500 and h ≈ 500 / 0.2679 ≈ 1866 m.
            var  r = lineOfSight/2;
            //GE高度等于半径除以视角的正切
            var h = r/Math.Tan(fieldAngle);

            // Passes the centre latitude, centre longitude, zero altitude relative to ground,
            // range h, zero tilt and heading, and speed 1.5.
            ge.SetCameraParams(y, x, 0, AltitudeModeGE.RelativeToGroundAltitudeGE, h, 0, 0, 1.5);

        }

        /// <summary>
        /// 计算两个经纬度点之间的距离（米）
        /// </summary>
        public double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {
            // Haversine distance on a sphere of EARTH_RADIUS, rounded to centimetres. For example,
            // (0,0) to (0,1) gives a central angle of 0.017453 rad, about 111319.49 m. Note that
            // latitude comes first in each pair.
            double radLat1 = rad(lat1);
            double radLat2 = rad(lat2);
            double a = radLat1 - radLat2;
            double b = rad(lng1) - rad(lng2);
            double s = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
            s = s * EARTH_RADIUS;
            s = Math.Round(s, 2);
            return s;
        }


        /// <summary>
        /// GoogleEarth屏幕坐标与32位屏幕坐标的转换
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public DoublePoint DetermineScreenCoordinates(double x, double y)
        {
            // Only the render window's size is used. The centre maps to (0,0), the edges to ±1,
            // and Y is flipped so up is positive. For example, in an 800×600 window the point
            // (600,150) gives (0.5, 0.5).
            Rect rect;
            NativeHelper.GetWindowRect(ge.GetRenderHwnd(), out rect);
            var width = rect.Right - rect.Left;
            var height = rect.Bottom - rect.Top;

            double halfWidth = width / 2.0;
            double halfHeight = height / 2.0;

            double origX = (x - halfWidth) / halfWidth;
            double origY = -(y - halfHeight) / halfHeight;

            return new DoublePoint(origX, origY);
        }
        /// <summary>
        /// 设置图层的显隐
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="visibility"></param>
        public void SetLayerVisible(string layerName, bool visibility)
        {
            // The boolean maps to 1 or 0; the int overload also accepts -1.
            var vis = visibility ? 1 : 0; //GoogleEarth的显隐特殊 可取值(-1,0,1)

            SetLayerVisible(layerName, vis);
        }
        /// <summary>
        /// 设置图层的显隐 
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="visibility">取值 -1 1 </param>
        public void SetLayerVisible(string layerName,int visibility)
        {
            // Every top-level temporary place whose name equals layerName exactly is changed,
            // including duplicates. No match changes nothing.
            var features = GetLayer(layerName);

            foreach (FeatureGE feaureGE in features)
            {
                SetVisible(feaureGE, visibility);
            }
        }

        public void SetLayerVisible(List<string> layerNames, int visibility)
        {
         // Matches on exact names in layerNames. Only direct children of the temporary places are
         // examined.
         var features = GetAllLayers();
            foreach (FeatureGE feaureGE in features)
            {
                if (layerNames.Contains(feaureGE.Name))
                    SetVisible(feaureGE, visibility);
            }
        }
        public void SetLayerVisible(List<string> layerNames, bool visibility)
        {
            var features = GetAllLayers();
            foreach (FeatureGE feaureGE in features)
            {
                if (layerNames.Contains(feaureGE.Name))
                    SetVisible(feaureGE, visibility ? 1 : 0);
            }
        }
        /// <summary>
        /// Null features are skipped. The TOC event reports visible only for the value 1, so both 0
        /// and -1 are reported as hidden.
        /// </summary>
        private void SetVisible(FeatureGE feaureGE, int visibility)
        {
            if (feaureGE != null)
            {
                feaureGE.Visibility = visibility;

                //这里仅用作图与图层列表的联动显示，与实际的图层显示无关
                string title = feaureGE.Name;

                if (OnTocUpdated != null)
                    OnTocUpdated(this, new TocUpdateEventArgs(title, visibility == 1));
            }

        }
        /// <summary>
        /// 获取图层
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public  List<FeatureGE> GetLayer(string layerName)
        {
            // Scans only the direct children of Temporary Places and logs each name to the
            // console. Any COM or enumeration error is logged and the features gathered so far are
            // returned, so the caller may get an empty list instead of an exception.
            List<FeatureGE> features = new List<FeatureGE>();

            try
            {
              
                var tempFolder = ge.GetTemporaryPlaces();
                var children = tempFolder.GetChildren();
                foreach (FeatureGE child in children)
                {
                    string nameLayer = child.Name;

                    Console.WriteLine(nameLayer);
                    if (nameLayer == layerName)
                    {
                        features.Add(child);
                    }
                }
                Console.WriteLine("================");
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debug.WriteLine(exception.Message+"\r\n"+exception.StackTrace);
            }
          
            return features;
        }

        /// <summary>
        /// Excludes any child whose lower-cased name contains "temp", which also drops names such
        /// as "Template". A child with a null name throws, and the catch then returns the partial
        /// list.
        /// </summary>
        public List<FeatureGE> GetLayers()
        {
            List<FeatureGE> features = new List<FeatureGE>();

            try
            {

                var tempFolder = ge.GetTemporaryPlaces();
                var children = tempFolder.GetChildren();
                foreach (FeatureGE child in children)
                {
                    string nameLayer = child.Name;

                      if (!nameLayer.ToLower().Contains("temp"))
                      {
                          features.Add(child);
                      }
                }

            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message+"\r\n"+exception.StackTrace);
            }
            return features;
        }

        /// <summary>
        /// Returns every direct child of Temporary Places, or an empty list when that folder is
        /// null or enumeration fails.
        /// </summary>
        public List<FeatureGE> GetAllLayers()
        {
            List<FeatureGE> features = new List<FeatureGE>();

            try
            {

                var tempFolder = ge.GetTemporaryPlaces();
                if (tempFolder == null)
                    return features;

                var children = tempFolder.GetChildren();
                foreach (FeatureGE child in children)
                {
                    string nameLayer = child.Name;

                    {
                        features.Add(child);
                    }
                }

            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message + "\r\n" + exception.StackTrace);
            }
            return features;
        }

        #endregion

        #region 输出图片

        /// <summary>
        /// 获取地图比例尺
        /// </summary>
        public double GetMapScale()
        {
            // Divides the metres-per-pixel value by a fixed constant, so the result scales
            // linearly with GetMetersInPixel.
            var distanceInPixel = GetMetersInPixel();
            return distanceInPixel / 0.0002645833333333333;
          
        }

        /// <summary>
        /// 每个像素点对应多少米
        /// </summary>
        /// <returns></returns>
        public double GetMetersInPixel()
        {
            // Treats the field of view as 60°, approximating π by 3.14, and uses half of it, about
            // 0.523 rad. The camera range is shortened by cos(tilt), and tan(half-angle) × range ×
            // 2 gives the ground width across the render window. For example, range 1000 m at tilt
            // 0 gives 0.577 × 1000 × 2 ≈ 1154 m, or about 1.44 m/px across 800 px.
            Rect rect;
            NativeHelper.GetWindowRect(this.GE.GetRenderHwnd(), out rect);

            CameraInfoGE ca = this.GE.GetCamera(1);

            double field = 60 * 3.14 / 180 / 2;//视场角的一半，弧度

            double range = ca.Range *Math.Cos(ca.Tilt*3.14/180);

            double widthFOV = Math.Tan(field) * range;
            double heightFOV = widthFOV * 2;
            int pixelOfWinWidth = (rect.Right - rect.Left);
            double metersInPixel = heightFOV / pixelOfWinWidth;
            return metersInPixel;
        }

        /// <summary>
        /// 获取视区对应的分辨率
        /// </summary>
        /// <returns></returns>
        public double GetResolution()
        {
            // Longitude span in degrees divided by the panel width in pixels. For example, 0.8°
            // over 800 px gives 0.001 degrees per pixel.
            double width = ge.ViewExtents.East - ge.ViewExtents.West;
            var distanceInPixel = googleEarthPanel.Width;
            return width / distanceInPixel;
        }
        /// <summary>
        /// Records the render window rectangles and waits 100 ms. It then captures a bitmap the
        /// size of the render window from the panel's Graphics and saves it as BMP with quality
        /// 100.
        /// </summary>
        public void ExportToImage()
        {
            NativeHelper.GetWindowRect(ge.GetRenderHwnd(), out renderRECT);
            NativeHelper.GetClientRect(ge.GetRenderHwnd(), out cleintRECT);
            System.Threading.Thread.Sleep(100);
            Bitmap bt = CaptureGraphics.CaptureBitmap(googleEarthPanel.CreateGraphics(), renderRECT.Right - renderRECT.Left, renderRECT.Bottom - renderRECT.Top);

            ImageCodecInfo encoderinfo = CaptureGraphics.GetEncoderInfo("image/bmp");
            // Create an Encoder object based on the GUID  
            // for the Quality parameter category.  
            System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameters encoderparameters = new EncoderParameters(1);
            EncoderParameter encoderparameter = new EncoderParameter(encoder, 100L);
            encoderparameters.Param[0] = encoderparameter;

            string fileStr = CaptureGraphics.GetFileName();
            // Only a non-empty name from GetFileName triggers the save; otherwise nothing is
            // written.
            if (fileStr != "")
            {
                bt.Save(fileStr,encoderinfo, encoderparameters);
                bt.Dispose();
                bt = null;
            }
        }

        /// <summary>
        /// 通过系统操作系统源API的方式获取不到Transparent的bit信息，通过系统.NET中的API方式获取不到
        /// </summary>
        /// <returns></returns>
        public Bitmap ExportToImageNew()
        {
              // Takes an image of the whole host form from NativeHelper.GetWindow. It crops a
              // region built from the panel's screen rectangle, with its top shifted down 8 px,
              // and scales that region into a panel-sized bitmap. The caller owns the returned
              // Bitmap.
              var bmp = NativeHelper.GetWindow(ActiveForm.Handle);
            Control control = googleEarthPanel;
            Bitmap bitMap = new Bitmap(control.Width, control.Height);
            Rect rect;
            NativeHelper.GetWindowRect(Handle.ToInt32(), out rect);

            Graphics g = Graphics.FromImage(bitMap);
            try
            {
                Rectangle destRect = control.ClientRectangle;

                var sourceRect = new Rectangle(rect.Left, rect.Top + 8, rect.Right - rect.Left, rect.Bottom - rect.Top);

                g.DrawImage(bmp, destRect, sourceRect, GraphicsUnit.Pixel);
            }
            finally
            {
                if (g != null)
                    g.Dispose();
            }


            bmp.Dispose();

            return bitMap;
        }

        #endregion

        #region 内部处理方法


        /// <summary>
        /// 改变googleEarth 相应界面四周的大小
        /// </summary>
        public void ResizeGoogleControl()
        {
            // offsetY grows with the primary screen height, using 768 as base. For example, 1080
            // gives 1080 / 768 × 75 ≈ 105 px.
            if (ge == null)
            {
                return;
            }
            try
            {
                int offsetY = 0;
                if (!m_showGoogleLogo)
                {
                    var fator = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / 768.0;
                    offsetY = Convert.ToInt32(75 * fator);
                }
                // Repaint requests go to the main window before it is measured and resized.
                NativeHelper.SendMessage(ge.GetMainHwnd(), (uint)WM_COMMAND, WM_PAINT, 0);
                NativeHelper.PostMessage(ge.GetMainHwnd(), (uint)WM_QT_PAINT, 0, 0);

                Rect rect;
                Rect renderRect;

                NativeHelper.GetWindowRect(ge.GetMainHwnd(), out rect);

                NativeHelper.GetWindowRect(ge.GetRenderHwnd(), out renderRect);

                // Main-window size minus render size is the frame and toolbar overhead around the
                // render area.
                int mainWidth = rect.Right - rect.Left;
                int mainHeight = rect.Bottom - rect.Top;

                int renderWidth = renderRect.Right - renderRect.Left;
                int renderHeight = renderRect.Bottom - renderRect.Top;

                // Sizes the main window to the panel plus that overhead, so the render area
                // matches the panel. For example, main 1000×700 with render 980×620 gives panel
                // width + 20 and panel height + 80 + offsetY.
                NativeHelper.SetWindowPos(ge.GetMainHwnd(), HWND_TOP, 0, 0,
                            googleEarthPanel.Width - (renderWidth - mainWidth),
                            googleEarthPanel.Height - (renderHeight - mainHeight) + offsetY ,
                            (uint)SWP_FRAMECHANGED);

                NativeHelper.SendMessage(ge.GetMainHwnd(), (uint)WM_COMMAND, WM_SIZE, 0);
                // Re-activates the cached render window after resizing; the returned previous
                // handle is not used.
                IntPtr old = NativeHelper.SetActiveWindow(gehwnd);

            }
            catch (System.Exception exception)
            {
                System.Diagnostics.Debug.WriteLine(exception.Message + "\r\n" + exception.StackTrace);
                return;
            }
        }

        /// <summary>
        /// 设置HK_CURRENT_USER/Software/Google/Google Earth Pro
        /// </summary>
        private void SetRegeditValue()
        {
            // Uses the Google Earth Pro key if it exists, otherwise the Plus key, and turns off
            // the left panel, maximized state, tips and overview map. It also resets
            // UnfinishedSessions to "0". A value is rewritten only when it is present and not
            // already the target; absent names return the "" default and are left alone.
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Google\Google Earth Pro");
                if (key != null)
                {
                    //google earth左边面板状态
                    string shown_LeftPanel = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro", "shown_LeftPanel", "").ToString();

                    if (shown_LeftPanel != "" && shown_LeftPanel != "false")
                    {
                        Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro", "shown_LeftPanel", "false");
                    }
                    string wasMaximized = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro", "wasMaximized", "").ToString();
                    if (wasMaximized != "" && wasMaximized != "false")
                    {
                        Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro", "wasMaximized", "false");
                    }

                    string enableTips = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro", "enableTips", "").ToString();
                    if (enableTips != "" && enableTips != "false")
                    {
                        Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro", "enableTips", "false");
                    }


                    // Registry.GetValue returns null when the Render subkey is absent, and
                    // ToString then throws. The outer catch skips every later step, including
                    // AskReload.
                    string overviewVisible = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro\\Render", "OverviewVisible", "").ToString();
                    if (overviewVisible != "" && overviewVisible != "false")
                    {
                        Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro\\Render", "OverviewVisible", "false");
                    }


                    string NewSession = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro", "UnfinishedSessions", "").ToString();
                    if (NewSession != "" && NewSession != "0")
                    {
                        Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Pro", "UnfinishedSessions", "0");
                    }
                }
                else
                {
                    RegistryKey key1 = Registry.CurrentUser.OpenSubKey(@"Software\Google\Google Earth Plus");

                    if (key1 != null)
                    {
                        //google earth左边面板状态
                        string shown_LeftPanel = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus", "shown_LeftPanel", "").ToString();

                        if (shown_LeftPanel != "" && shown_LeftPanel != "false")
                        {
                            Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus", "shown_LeftPanel", "false");
                        }
                        string wasMaximized = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus", "wasMaximized", "").ToString();
                        if (wasMaximized != "" && wasMaximized != "false")
                        {
                            Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus", "wasMaximized", "false");
                        }

                        string enableTips = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus", "enableTips", "").ToString();
                        if (enableTips != "" && enableTips != "false")
                        {
                            Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus", "enableTips", "false");
                        }


                        string overviewVisible = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus\\Render", "OverviewVisible", "").ToString();
                        if (overviewVisible != "" && overviewVisible != "false")
                        {
                            Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus\\Render", "OverviewVisible", "false");
                        }


                        string NewSession = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus", "UnfinishedSessions", "").ToString();
                        if (NewSession != "" && NewSession != "0")
                        {
                            Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\Google Earth Plus", "UnfinishedSessions", "0");
                        }
                    }
                }

                //进入后创建老数据是否重新加载
                //注册表中会让你每次启动的时候自动重新启动
                object AskReload = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Google\\GECommonSettings", "AskReload", "");
                // The null check covers a missing GECommonSettings key, for which GetValue returns
                // null rather than the default.
                if (AskReload != null)
                {
                    string AskReloa = AskReload.ToString();
                    if (AskReloa != "" && AskReloa != "false")
                    {
                        Registry.SetValue("HKEY_CURRENT_USER\\Software\\Google\\GECommonSettings", "AskReload", "false");
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }

        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }
        /// <summary>
        /// 加载google控件
        /// </summary>
        private void LoadGoogleControl()
        {
            // Creates the COM application from a fixed CLSID. Its main window gets show command 0,
            // and its render window is reparented into the panel and sized to fit.
            Type appType = Type.GetTypeFromCLSID(new Guid("8097D7E9-DB9E-4AEF-9B28-61D82A1DF784"));
            ge = Activator.CreateInstance(appType) as ApplicationGE;
            try
            {
                NativeHelper.ShowWindowAsync(ge.GetMainHwnd(), 0);

                 NativeHelper.SetParent(ge.GetRenderHwnd(), googleEarthPanel.Handle.ToInt32());
                 ResizeGoogleControl();
                 // Reset only after reparenting and resizing succeed; OnGoogleEarthOpened fires at
                 // the same point.
                 GEClosed = false;
                 if (OnGoogleEarthOpened != null)
                     OnGoogleEarthOpened(this, new EventArgs());
            }
            catch (Exception ex)
            {
              
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }


            // Cached outside the try block, so the hook comparison uses this handle even when
            // embedding failed part-way.
            gehwnd = (IntPtr)ge.GetRenderHwnd();
       }

        /// <summary>
        /// The panel's handle, used by ExportToImageNew to measure the panel on screen.
        /// </summary>
        public IntPtr Handle
        {
            get { return googleEarthPanel.Handle; }
        }

        /// <summary>
        /// 关闭google earth进程
        /// </summary>
        private void KillGoogleEarth()
        {
            // Polls every 100 ms. On the first pass that finds a process, CloseMainWindow is asked
            // once of the first "googleearth" process. If all are gone the loop ends; after 3000
            // ms (30 sleeps) only the first remaining one is killed. Errors such as access denied
            // are logged and end the wait.
            try
            {
                int total = 0;
                int maxTime = 3000;
                int sleepTime = 100;
                bool isWaitingForKill = false;
                while (true)
                {

                    if (total >= maxTime)
                    {
                        var ps = System.Diagnostics.Process.GetProcessesByName("googleearth");
                        if (ps.Length > 0)
                        {
                            var p = ps[0];
                            p.Kill();
                        }
                        System.Diagnostics.Trace.WriteLine("====google earth be killed quit====");
                        break;
                    }
                    var processes = System.Diagnostics.Process.GetProcessesByName("googleearth");
                    if (processes.Length == 0)
                    {
                        System.Diagnostics.Trace.WriteLine("====google earth quit====");
                        break;
                    }
                    if (!isWaitingForKill)
                    {
                        System.Diagnostics.Trace.WriteLine("==waiting for google earth quit==");
                        var p = processes[0];
                        p.CloseMainWindow();
                        isWaitingForKill = true;
                    }
                    Thread.Sleep(sleepTime);
                    total += sleepTime;
                    System.Diagnostics.Trace.WriteLine("sleep time:" + total);
                }
            }
           catch (Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message+"\r\n"+exception.StackTrace);
            }

        }

        #endregion

        #region GE ViewPort Hook

        /// <summary>
        /// Used both as the lock and as the record of whether the hook handlers are subscribed. The
        /// field is never reassigned, so StartHook and StopHook lock the same object.
        /// </summary>
        private HookSyncState hookSyncObj = new HookSyncState();
        /// <summary>
        /// Without force, the handlers are added once, only when not already subscribed. With
        /// force, they are removed and re-added and the flag is set regardless.
        /// </summary>
        public void StartHook(bool force=false)
        {
            bool lockWasTaken = false;
            var temp = hookSyncObj;
            try
            {
                System.Threading.Monitor.Enter(temp, ref lockWasTaken);

                if (force)
                {
                    hookSyncObj.StartHook = true;

                    Gma.UserActivityMonitor.HookManager.MouseDown -= HookManager_MouseDown;
                    Gma.UserActivityMonitor.HookManager.MouseUp   -= HookManager_MouseUp;

                    Gma.UserActivityMonitor.HookManager.MouseDown += HookManager_MouseDown;
                    Gma.UserActivityMonitor.HookManager.MouseUp   += HookManager_MouseUp;
                }
                else
                {
                    if (!hookSyncObj.StartHook)
                    {
                        hookSyncObj.StartHook = true;

                        Gma.UserActivityMonitor.HookManager.MouseDown += HookManager_MouseDown;
                        Gma.UserActivityMonitor.HookManager.MouseUp += HookManager_MouseUp;
                    }
                }


            }
            finally
            {
                if (lockWasTaken) System.Threading.Monitor.Exit(temp);
            }
        }

        /// <summary>
        /// The global hook gives screen coordinates. Only a release over the cached render window
        /// and inside the panel's client area is handled. The point is converted to panel-client
        /// coordinates and passed to a thread-pool task so the hook callback returns quickly.
        /// </summary>
        private void HookManager_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {

                IntPtr hwnd = NativeHelper.WindowFromPoint(e.Location);
                if (hwnd == gehwnd)
                {
                    var pp = googleEarthPanel.PointToClient(e.Location);
                    // Clips to the panel because the render window, once moved into the panel, can
                    // extend past the panel's client area.
                    if (googleEarthPanel.ClientRectangle.Contains(pp))
                    {
                        Console.WriteLine("点击了GoogleEarth...");
                        Task.Factory.StartNew(ShowMouseUpPoint, new MouseEventArgs(e.Button, e.Clicks, pp.X, pp.Y, e.Delta));
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// Unsubscribes only if StartHook had subscribed, so repeated calls are harmless. It takes
        /// the same lock as StartHook.
        /// </summary>
        public void StopHook()
        {
            bool lockWasTaken = false;
            var temp = hookSyncObj;
            try
            {
                System.Threading.Monitor.Enter(temp, ref lockWasTaken);

                if (hookSyncObj.StartHook)
                {
                    hookSyncObj.StartHook = false;

                    Gma.UserActivityMonitor.HookManager.MouseDown -= HookManager_MouseDown;
                    Gma.UserActivityMonitor.HookManager.MouseUp -= HookManager_MouseUp;
                }

            }
            finally
            {
                if (lockWasTaken) System.Threading.Monitor.Exit(temp);
            }

        }

        /// <summary>
        /// Same filtering as HookManager_MouseUp, but it hands the press to ShowMouseClickPoint.
        /// </summary>
        private void HookManager_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {

                IntPtr hwnd = NativeHelper.WindowFromPoint(e.Location);
                if (hwnd == gehwnd)
                {
                    var pp = googleEarthPanel.PointToClient(e.Location);
                    if (googleEarthPanel.ClientRectangle.Contains(pp))
                    {
                        Console.WriteLine("点击了GoogleEarth...");

                        Task.Factory.StartNew(ShowMouseClickPoint, new MouseEventArgs(e.Button, e.Clicks, pp.X, pp.Y, e.Delta));
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }

        }
        /// <summary>
        /// Runs on a worker thread. It converts the point to longitude/latitude only for console
        /// output. The MouseDown event is then raised through InvokeIfRequired on the panel, with
        /// the panel-client pixel coordinates rather than geographic ones.
        /// </summary>
        protected void ShowMouseClickPoint(object obj)
        {
            System.Windows.Forms.MouseEventArgs me = obj as MouseEventArgs;
            var p = new Point(me.X,me.Y);
            Console.WriteLine(p.X + "," + p.Y);

            var geP = FromLocalToLngLat(p);
            Console.WriteLine("鼠标点击了：" + "Lnt=" + geP.Longitude + ";Lat=" + geP.Latitude);

            googleEarthPanel.InvokeIfRequired(panel => OnMouseDown(this, me));
        }

        /// <summary>
        /// Mirror of ShowMouseClickPoint for releases; it raises MouseUp the same way.
        /// </summary>
        protected void ShowMouseUpPoint(object obj)
        {
            System.Windows.Forms.MouseEventArgs me = obj as MouseEventArgs;
            var p = new Point(me.X, me.Y);
            Console.WriteLine(p.X + "," + p.Y);

            var geP = FromLocalToLngLat(p);
            Console.WriteLine("鼠标释放：" + "Lnt=" + geP.Longitude + ";Lat=" + geP.Latitude);

            googleEarthPanel.InvokeIfRequired(panel => OnMouseUp(this,me));
        }

        #endregion

        #region 触发事件
        /// <summary>
        /// No-op when there are no subscribers; called only through the panel's InvokeIfRequired.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (MouseDown != null)
                MouseDown(sender, e);
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (MouseUp != null)
                MouseUp(sender, e);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (MouseMove != null)
                MouseMove(sender, e);
        }

        private void OnMouseDoubelClick(object sender, MouseEventArgs e)
        {
            if (MouseDoubelClick != null)
                MouseDoubelClick(sender, e);
        }


        #endregion
    }
}
