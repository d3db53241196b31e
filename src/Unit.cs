using System;

namespace Lightrealm
{
    /// <summary>
    /// A body of people on the move across the map, such as a traveler or a colossal, shown as an
    /// alert on its region.
    /// </summary>
    [Serializable]
    public class Unit
    {
        public string Type;
        public Entity AssignedFaction;
    }
}
