using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// A message one architect says to another, waiting for its reply.
    /// </summary>
    [Serializable]
    public class Message
    {
        public Architect Sender;
        public Architect Reciever;
        /// <summary>The conversation action put, as a command id (e.g. "ask_name").</summary>
        public string MessageID;
        /// <summary>What the message is about (the item demanded, the place asked after, …).</summary>
        public EntityList<Entity> Subjects = new EntityList<Entity>();
        /// <summary>What the sender says.</summary>
        public string Words;
        /// <summary>The answer the receiver could give in each manner ("truthful", "none", …).</summary>
        public Dictionary<string, string> Replies = new Dictionary<string, string>();
        /// <summary>The places and people a truthful answer tells of.</summary>
        public EntityList<Location> RevealLocations = new EntityList<Location>();
        public EntityList<Architect> RevealArchitects = new EntityList<Architect>();
        /// <summary>The answer given; null while the message waits for it.</summary>
        public string Reply;
    }
}
