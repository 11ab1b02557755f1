// Stand-in for Google Earth's COM API (EARTHLib), which no registry serves: just enough for ZalteVex.Framework to run.
namespace EARTHLib
{
    /// <summary>
    /// A feature or folder: it knows its parent and starts visible.
    /// </summary>
    public class FeatureGEClass : FeatureGE
    {
        private readonly FeatureCollectionGEClass m_children = new FeatureCollectionGEClass();
        private FeatureGE m_parent;

        public FeatureGEClass(string name, params FeatureGEClass[] children)
        {
            Name = name;
            foreach (FeatureGEClass child in children)
            {
                child.m_parent = this;
                m_children.Add(child);
            }
        }

        public string Name { get; }

        public int Visibility { get; set; } = 1;

        public int HasView => 0;

        public int Highlighted { get; private set; }

        public TimeIntervalGE TimeInterval => null;

        public FeatureGE GetParent()
        {
            return m_parent;
        }

        public FeatureCollectionGE GetChildren()
        {
            return m_children;
        }

        public void Highlight()
        {
            Highlighted = 1;
        }
    }
}
