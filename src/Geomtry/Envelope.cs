/*
 * Mutable longitude-latitude box whose Width and Height are recomputed on each read from the four
 * settable bounds.
 */
namespace ZalteVex.Geomtry
{
    /// <summary>
    /// 经纬度范围
    /// </summary>
    public class Envelope
    {
        public double XMin { get; set; }

        public double YMin { get; set; }

        public double XMax { get; set; }

        public double YMax { get; set; }

        /// <summary>
        /// For the box 116.3 to 116.5 used by MainForm this gives 0.2, and it goes negative if XMin
        /// exceeds XMax.
        /// </summary>
        public double Width => XMax - XMin;

        public double Height => YMax - YMin;
    }
}
