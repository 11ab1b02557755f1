// Stand-in for Google Earth's COM API (EARTHLib), which no registry serves: just enough for ZalteVex.Framework to run.
namespace EARTHLib
{
    public interface CameraInfoGE
    {
        double FocusPointLatitude { get; set; }

        double FocusPointLongitude { get; set; }

        double FocusPointAltitude { get; set; }

        AltitudeModeGE FocusPointAltitudeMode { get; set; }

        double Range { get; set; }

        double Tilt { get; set; }

        double Azimuth { get; set; }
    }
}
