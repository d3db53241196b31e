using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// One block of a district's 7×7 map. Architects holds who is in the open on it (each of them
    /// has this Block as its place and no Room); those inside one of its Structures are in that
    /// structure's room instead, with this Block still as Block. Changes made while the block is
    /// being walked wait in the ToAdd/ToRemove lists until the block is updated.
    /// </summary>
    [Serializable]
    public class Block
    {
        public District District;
        public string Biome;
        public EntityList<Architect> Architects = new EntityList<Architect>();
        public List<Architect> ArchitectsToRemove = new List<Architect>();
        public EntityList<Object> Objects = new EntityList<Object>();
        public List<Object> ObjectsToAdd = new List<Object>();
        public List<Object> ObjectsToRemove = new List<Object>();
        /// <summary>Objects under the ground here, found only by digging.</summary>
        public List<Object> BuriedObjects = new List<Object>();
        public List<Structure> Structures = new List<Structure>();
        /// <summary>What the architects discussing or socializing here talk about.</summary>
        public Entity DiscussionTopic;
        public Entity SocializationTopic;

        /// <summary>
        /// Where the block lies in its district, as "the northwest block". The 7×7 map is measured
        /// with a margin of one block on each side, so that its thirds are two, three and two
        /// blocks wide.
        /// </summary>
        public string GetTextDescription()
        {
            int index = District.DistrictMap.IndexOf(this);
            PointLocation where = Game1.DeterminePointLocation(9, 9, index % 7 + 1, index / 7 + 1);
            return $"the {where.ToString().ToLower()} block";
        }
    }
}
