using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// A band of architects of one kind (adventurers, mercenaries and the like) under a leader,
    /// named after its leader and referred to as the leader's group. Its TradeRoute starts where
    /// it formed; a trading group travels it stop by stop and back to the first.
    /// </summary>
    [Serializable]
    public class Group : Entity
    {
        public EntityList<Architect> Architects;
        public Architect Leader;
        public List<Location> TradeRoute = new List<Location>();

        /// <summary>
        /// Forms a group of the given kind at a location, which becomes the first stop of its route,
        /// and makes it the group of every member. The group joins the world's groups.
        /// </summary>
        public Group(EntityList<Architect> architects, string type, Architect leader, Location location)
        {
            Name = leader.Name;
            AddReferredToName(leader.Name + "'s group");
            Type = type;
            Architects = architects;
            Leader = leader;
            TradeRoute.Add(location);
            foreach (Architect a in architects)
            {
                a.Group = this;
            }
            Game1.GameWorld.Groups.Add(this);
        }
    }
}
