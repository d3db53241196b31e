using System;

namespace Lightrealm
{
    /// <summary>
    /// A realm that owns regions of the map. While history is generated, each owned region is
    /// outlined in the colour of its owning nation.
    /// </summary>
    [Serializable]
    public class Nation
    {
        /// <summary>The location that governs the nation; its first district makes the nation's goods.</summary>
        public Location Capitol;
        /// <summary>A colour name, converted with Game1.ColorConverter.</summary>
        public string EntityColor;
    }
}
