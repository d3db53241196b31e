using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// An organisation that pursues one plan at a time and sends out its satellite groups.
    /// </summary>
    [Serializable]
    public class Faction : Entity
    {
        public Plan CurrentPlan;
        public List<Group> SatelliteGroups = new List<Group>();
    }
}
