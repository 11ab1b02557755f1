// Stand-in for Google Earth's COM API (EARTHLib), which no registry serves: just enough for ZalteVex.Framework to run.
namespace EARTHLib
{
    public interface IApplicationGE
    {
        int IsInitialized();

        int IsOnline();

        void Logout();

        int GetMainHwnd();

        int GetRenderHwnd();

        ViewExtentsGE ViewExtents { get; }

        PointOnTerrainGE GetPointOnTerrainFromScreenCoords(double screen_x, double screen_y);

        CameraInfoGE GetCamera(int considerTerrain);

        void SetCamera(CameraInfoGE camera, double speed);

        void SetCameraParams(double lat, double lon, double alt, AltitudeModeGE altMode, double range, double tilt, double azimuth, double speed);

        FeatureGE GetTemporaryPlaces();
    }
}
