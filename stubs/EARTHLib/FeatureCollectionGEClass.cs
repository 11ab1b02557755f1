// Stand-in for Google Earth's COM API (EARTHLib), which no registry serves: just enough for ZalteVex.Framework to run.
using System.Collections.Generic;

namespace EARTHLib
{
    public class FeatureCollectionGEClass : List<FeatureGE>, FeatureCollectionGE
    {
    }
}
