using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// A party the player plays: its architects with their leader (and the one who led it first,
    /// whose name the save carries), its place on the travel map, the quest objectives it is
    /// pursuing and the intrigue it has gathered.
    /// </summary>
    [Serializable]
    public class Party : Entity
    {
        public EntityList<Architect> Architects = new EntityList<Architect>();
        public Architect Leader;
        public Architect originalLeader;
        /// <summary>The region under the travel-map cursor, and the district chosen in its location.</summary>
        public int MapCursorX;
        public int MapCursorZ;
        public int MapCursorDistrict;
        public List<Objective> ActiveObjectives = new List<Objective>();
        /// <summary>Regions revealed to the party, blinking on the map until it gets there.</summary>
        public List<Region> CurrentlyMarkedRegions = new List<Region>();
        public List<TextStorage> Intrigue = new List<TextStorage>();
        public List<Room> RoomsUnsearched = new List<Room>();
    }
}
