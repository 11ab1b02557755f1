// Stand-in for Google Earth's COM API (EARTHLib), which no registry serves: just enough for ZalteVex.Framework to run.
namespace EARTHLib
{
    public class CameraInfoGEClass : CameraInfoGE
    {
        public CameraInfoGEClass()
        {
        }

        /// <summary>
        /// The copying constructor exists only in this stub; the EARTHLib interop class offers just
        /// a parameterless one.
        /// </summary>
        public CameraInfoGEClass(CameraInfoGE camera)
        {
            FocusPointLatitude = camera.FocusPointLatitude;
            FocusPointLongitude = camera.FocusPointLongitude;
            FocusPointAltitude = camera.FocusPointAltitude;
            FocusPointAltitudeMode = camera.FocusPointAltitudeMode;
            Range = camera.Range;
            Tilt = camera.Tilt;
            Azimuth = camera.Azimuth;
        }

        public double FocusPointLatitude { get; set; }

        public double FocusPointLongitude { get; set; }

        public double FocusPointAltitude { get; set; }

        public AltitudeModeGE FocusPointAltitudeMode { get; set; }

        public double Range { get; set; }

        public double Tilt { get; set; }

        public double Azimuth { get; set; }
    }
}
