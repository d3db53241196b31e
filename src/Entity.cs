using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// Anything of the world that has a name: people, things, places and peoples. Each entity is
    /// registered in the ledger of the world being made or played (or, before a world exists, in
    /// Game1.TemporaryEntityLedger) under its ID when it is made.
    /// </summary>
    [Serializable]
    public class Entity
    {
        public int ID;
        public string Name;
        public string Type;
        public string Metadata;
        public int Weight;
        public List<string> ReferredToNames = new List<string>();
        public List<Imbuement> Imbuements = new List<Imbuement>();
        public List<Object> HistoricalObjects = new List<Object>();
        public Entity SpecialKnowledge;
        public Objective HookedObjective;
        public Objective IAmAFinalPointerThatFollowsAfterThisObjective;
        public Quest AssociatedQuest;
        public Quest QuestConsoleUsedFor;
        public bool ConsoleOn;
        public bool Expunged;

        public Entity()
        {
            World world = this as World ?? Game1.GameWorld;
            if (world != null && world.EntityLedger != null)
            {
                ID = world.NextUniqueID++;
                world.EntityLedger[ID] = this;
            }
            else
            {
                ID = Game1.TemporaryNextUniqueID++;
                Game1.TemporaryEntityLedger[ID] = this;
            }
        }

        public Entity(string name) : this()
        {
            Name = name;
            AddReferredToName(name);
        }

        public void AddReferredToName(string name)
        {
            if (!string.IsNullOrWhiteSpace(name) && !ReferredToNames.Contains(name.ToLower()))
            {
                ReferredToNames.Add(name.ToLower());
            }
        }

        /// <summary>
        /// Whether a quest may still hook onto this entity: it is not wiped from the world and no
        /// other quest holds it.
        /// </summary>
        public virtual bool IsValidQuestTarget()
        {
            return !Expunged && AssociatedQuest == null && HookedObjective == null && IAmAFinalPointerThatFollowsAfterThisObjective == null;
        }
    }
}
