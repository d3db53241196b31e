using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// A building standing on a block, made of rooms. An architect inside it has it as Structure
    /// and one of its Rooms as Room; CurrentlyMovingPlace holds its GUID while one heads for it.
    /// </summary>
    [Serializable]
    public class Structure : Entity
    {
        public Block Block;
        public List<Room> Rooms = new List<Room>();
        public string GUID = Guid.NewGuid().ToString();
        /// <summary>The key of its slot in Game1.DrawPositions on the block view.</summary>
        public int DrawIndex;
        /// <summary>Picks the sprite: the sprite key is Type followed by Variant.</summary>
        public int Variant;
        /// <summary>The number of a house among the houses of its district.</summary>
        public int HouseIndex;
        /// <summary>What a market owes the party for goods sold to it, less what the party took.</summary>
        public int MarketDebtToUs;
    }
}
