using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// A room of a structure. Architects holds who is in it (each of them has this Room, and the
    /// structure's Block, as its place); Objects holds what lies in it. Changes made while the
    /// objects are being walked wait in ObjectsToAdd and ObjectsToRemove until the room is
    /// updated.
    /// </summary>
    [Serializable]
    public class Room
    {
        public EntityList<Architect> Architects = new EntityList<Architect>();
        public EntityList<Object> Objects = new EntityList<Object>();
        public List<Object> ObjectsToAdd = new List<Object>();
        public List<Object> ObjectsToRemove = new List<Object>();
    }
}
