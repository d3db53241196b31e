using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// A historical event: its text, where it happened and who took part. A significant event is
    /// marked as such in the world's history.
    /// </summary>
    [Serializable]
    public class Event
    {
        public string EventData;
        public Region Region;
        public List<Entity> Entities;
        public bool Significant;

        public Event(string eventData, Region region, List<Entity> entities, string significance = "")
        {
            EventData = eventData;
            Region = region;
            Entities = entities;
            Significant = significance == "significant";
        }
    }
}
