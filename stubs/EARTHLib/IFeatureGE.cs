// Stand-in for Google Earth's COM API (EARTHLib), which no registry serves: just enough for ZalteVex.Framework to run.
namespace EARTHLib
{
    public interface IFeatureGE
    {
        string Name { get; }

        int Visibility { get; set; }

        int HasView { get; }

        int Highlighted { get; }

        TimeIntervalGE TimeInterval { get; }

        FeatureGE GetParent();

        FeatureCollectionGE GetChildren();

        void Highlight();
    }
}
