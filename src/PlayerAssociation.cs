using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// Everything the player directs: the parties (one of them active), the associates whose
    /// factions count as the player's own, the stock of resources, and the ascendant-mode cursor
    /// on the world map.
    /// </summary>
    [Serializable]
    public class PlayerAssociation
    {
        public Party ActiveParty;
        public List<Party> Parties = new List<Party>();
        public List<Architect> Associates = new List<Architect>();
        public List<Object> Resources = new List<Object>();
        public int AscendantX;
        public int AscendantZ;
    }
}
