// Stand-in for Google Earth's COM API (EARTHLib), which no registry serves: just enough for ZalteVex.Framework to run.
namespace EARTHLib
{
    public class ViewExtentsGEClass : ViewExtentsGE
    {
        public ViewExtentsGEClass(double north, double south, double east, double west)
        {
            North = north;
            South = south;
            East = east;
            West = west;
        }

        public double North { get; }

        public double South { get; }

        public double East { get; }

        public double West { get; }
    }
}
