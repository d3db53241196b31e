using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    /// <summary>
    /// A settlement or site on a region of the map (Type says which, such as a village or a
    /// fortress), made of districts. It stays hidden on the travel map until explored.
    /// </summary>
    [Serializable]
    public class Location : Entity
    {
        public Region Region;
        public List<District> Districts = new List<District>();
        public List<Structure> AllStructures = new List<Structure>();
        public List<Objective> Objectives = new List<Objective>();
        /// <summary>Who rules it: a faction, a party or an architect; null when no one does.</summary>
        public Entity Government;
        public Race PrimaryRace;
        /// <summary>The sprite of a procedurally generated location, tinted by Color (a colour name).</summary>
        public string Layout;
        public string Color;
        public bool Explored;
        public int Wealth;
        public int ColonizationDesire;
        public bool IsSavingUpToSettle;

        /// <summary>
        /// The number of living architects who live in the location's districts.
        /// </summary>
        public int TruePopulation()
        {
            return Districts.Sum(d => d.DistrictArchitects.Count(a => a.IsAlive));
        }
    }
}
