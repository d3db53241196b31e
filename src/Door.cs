using System;

namespace Lightrealm
{
    /// <summary>
    /// A door of a room: it leads from SourceRoom to DestinationRoom (null when it leads outside)
    /// in Direction ("north", "east", "south", "west", "up" or "down"). Number tells apart the
    /// doors of one room, and IsQuickestExit marks the door that the path to the exit takes.
    /// </summary>
    [Serializable]
    public class Door : Object
    {
        public Room SourceRoom;
        public Room DestinationRoom;
        public string Direction;
        public int Number;
        public bool IsQuickestExit;
    }
}
