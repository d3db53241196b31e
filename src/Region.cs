using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Lightrealm
{
    /// <summary>
    /// One hex tile of the world map at column X, row Z (odd rows sit half a tile to the right),
    /// with its biome, the location on it if any, the nation that owns it and the units crossing
    /// it. It stays dark on the travel map until explored.
    /// </summary>
    [Serializable]
    public class Region
    {
        public int X;
        public int Z;
        public string Biome;
        public Location Location;
        public Hyperregion Hyperregion;
        public Nation Owner;
        public List<Unit> Units = new List<Unit>();
        public bool Explored;
        public bool DeepExplored;
        /// <summary>The name of the port on the tile; empty when there is none.</summary>
        public string PortName;
        /// <summary>The blight on the tile; a tile whose blight is not the world's Purity is greyed out.</summary>
        public Entity Blight;

        /// <summary>
        /// The tile's rectangle on the whole map at scale 1.
        /// </summary>
        public Rectangle BoundingBox()
        {
            return new Rectangle(Game1.RegionXMod + X * Game1.TileXDistance + (Z % 2 == 1 ? Game1.TileXDistance / 2 : 0), Game1.RegionYMod + Z * Game1.TileZDistance, Game1.TileSize, Game1.TileSize);
        }
    }
}
