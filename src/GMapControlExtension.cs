/*
 * Extends GMap.NET's GMapControl: fits the view to an envelope, centers on a coordinate with
 * optional WGS-84 to GCJ-02 conversion, derives meters per pixel, scale and degrees per pixel from
 * the current view area, and captures the control as a bitmap through CaptureGraphics.
 */
using System.Collections.Generic;
using System.Drawing;
using ZalteVex.Geomtry;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace ZalteVex.Framework
{
    public static class GMapControlExtension
    {
        /// <summary>
        /// PointLatLng takes latitude first, so envelope Y values are latitudes; the five points
        /// trace the corners and close on the first, and ZoomAndCenterRoute fits the view to that
        /// route.
        /// </summary>
        public static void ZoomToExtent(this GMapControl gMapControl, Envelope extent)
        {
            List<PointLatLng> routes = new List<PointLatLng>
            {
                new PointLatLng(extent.YMin, extent.XMax),
                 new PointLatLng(extent.YMax, extent.XMax),
                  new PointLatLng(extent.YMax, extent.XMin),
                   new PointLatLng(extent.YMin, extent.XMin),
                    new PointLatLng(extent.YMin, extent.XMax)
            };
            MapRoute route = new MapRoute(routes, "");
            gMapControl.ZoomAndCenterRoute(route);
        }

        public static void CenterAt(this GMapControl gMapControl, double longitude, double latitude, bool trans_gcj02 = true)
        {
            SetZoomAndCenter(gMapControl, longitude, latitude, 15, trans_gcj02);
        }

        public static void SetZoomAndCenter(this GMapControl gMapControl, double longitude, double latitude, double zoom = 15, bool trans_gcj02 = true)
        {
            // With trans_gcj02 set, the input is treated as WGS-84 and converted by gps84_To_Gcj02
            // before becoming the position; zoom is applied after the position.
            if (trans_gcj02)
            {
                Gps p_wgs_wb = GpsBdCoordConverter.gps84_To_Gcj02(latitude, longitude);
                gMapControl.Position = new PointLatLng(p_wgs_wb.getWgLat(), p_wgs_wb.getWgLon());
            }
            else
            {
                gMapControl.Position = new PointLatLng(latitude, longitude);
            }
            gMapControl.Zoom = zoom;
        }

        /// <summary>
        /// 获取当前地图显示的比例尺
        /// </summary>
        public static double GetMapScale(this GMapControl gMapControl)
        {
            double mappixel = GetMetersInPixel(gMapControl);
            // One pixel at 96 dpi is 0.0254 / 96 m, so 2.5 m per pixel gives 2.5 / 0.000264583 ≈
            // 9449, a 1:9449 scale.
            double scale = mappixel / 0.0002645833333333333;//96dpi下每像素等于多少米   
            return scale;
        }

        /// <summary>
        /// 获取当前地图显示区域每个像素所代表的实际长度（米）
        /// </summary>
        public static double GetMetersInPixel(this GMapControl gMapControl)
        {
            double distance = 0;
            int var_width = gMapControl.Width;
            RectLatLng rectLatLng = gMapControl.ViewArea;
            // Compares spans in degrees, not pixels, then measures the top edge against the width
            // or the left edge against the height.
            if (gMapControl.ViewArea.WidthLng > gMapControl.ViewArea.HeightLat)
            {
                distance = gMapControl.MapProvider.Projection.GetDistance(new PointLatLng(rectLatLng.Top, rectLatLng.Left), new PointLatLng(rectLatLng.Top, rectLatLng.Right));
            }
            else
            {
                distance = gMapControl.MapProvider.Projection.GetDistance(new PointLatLng(rectLatLng.Top, rectLatLng.Left), new PointLatLng(rectLatLng.Bottom, rectLatLng.Left));
                var_width = gMapControl.Height;
            }
            // GetDistance returns kilometers, hence the 1000; a 2 km edge over 800 pixels gives
            // 2.5.
            double MetersInPixel = (distance * 1000 * 1) / var_width;   //每像素代表的米数     
            return MetersInPixel;
        }

        /// <summary>
        /// 获取当前地图分辨率
        /// </summary>
        public static double GetResolution(this GMapControl gMapControl)
        {
            RectLatLng rectLatLng = gMapControl.ViewArea;
            double VarLang = rectLatLng.WidthLng; //经度范围  
            int var_width = gMapControl.Width;
            // For example, 0.02 degrees across 800 pixels gives 0.000025 degrees per pixel.
            double dResolution = VarLang / var_width;
            return dResolution;
        }
        /// <summary>
        /// 获取视图图片
        /// </summary>
        /// <param name="gMapControl"></param>
        /// <returns></returns>
        public static Bitmap ExportToImage(this GMapControl gMapControl)
        {
            Rect rformwindow = new Rect();
            Rect rectmap = new Rect();
            NativeHelper.GetWindowRect(gMapControl.Handle.ToInt32(), out rformwindow);
            NativeHelper.GetClientRect(gMapControl.Handle.ToInt32(), out rectmap);

            // The size comes from the window rectangle, and the Graphics from CreateGraphics is
            // disposed inside CaptureBitmap.
            Bitmap bmMap = CaptureGraphics.CaptureBitmap(gMapControl.CreateGraphics(), rformwindow.Right - rformwindow.Left, rformwindow.Bottom - rformwindow.Top);
            return bmMap;
        }
    }
}
