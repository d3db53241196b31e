using System;

namespace Lightrealm
{
    /// <summary>
    /// One of the great areas the continent's regions are grouped into. Its colour tints its
    /// regions on the map while LeftControl+R is held; historical events are filed under its index
    /// in World.HyperRegions.
    /// </summary>
    [Serializable]
    public class Hyperregion
    {
        /// <summary>A colour name, converted with Game1.ColorConverter.</summary>
        public string Color;
    }
}
