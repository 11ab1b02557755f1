/*
 * Implements IFeatureGE as a plain value holder. The constructors either take a name and
 * visibility directly or copy each property from an existing feature, and the getters return those
 * stored values. Only Visibility can be changed afterwards. Highlight is not supported and throws.
 */
using EARTHLib;
using System;

namespace ZalteVex.Framework
{
    public class FeatureInfo : IFeatureGE
    {
        private string name = "";

        int visibility = 1;

        FeatureCollectionGE featureCollectionGE = new FeatureCollectionGEClass();

        FeatureGE parent = null;

        int hasView = 0;

        int highlighted = 0;

        TimeIntervalGE timeInterval = null;

        public FeatureInfo(string name, int visibility)
        {
            this.name = name;
            this.visibility = visibility;
        }

        /// <summary>
        /// True is stored as 1 and false as 0, matching the integer form the interface exposes.
        /// </summary>
        public FeatureInfo(string name, bool visibility)
        {
            this.name = name;
            this.visibility = visibility ? 1 : 0;
        }

        /// <summary>
        /// A null feature leaves the field defaults: empty name, visibility 1, a fresh collection
        /// instance, null parent and interval, and zero flags.
        /// </summary>
        public FeatureInfo(IFeatureGE feature)
        {
            if (feature != null)
            {
                visibility = feature.Visibility;
                name = feature.Name;
                parent = feature.GetParent();
                // Whatever the source feature returns replaces the collection created at field
                // initialisation.
                featureCollectionGE = feature.GetChildren();
                highlighted = feature.Highlighted;
                hasView = feature.HasView;
                timeInterval = feature.TimeInterval;
            }
        }

        public FeatureCollectionGE GetChildren()
        {
            return featureCollectionGE;
        }

        public FeatureGE GetParent()
        {
            return parent;
        }

        public int HasView => hasView;

        public void Highlight()
        {
            throw new NotSupportedException();
        }

        public int Highlighted => highlighted;

        public string Name => name;

        public TimeIntervalGE TimeInterval => timeInterval;

        public int Visibility { get => visibility; set => visibility = value; }
    }
}
