using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    /// <summary>
    /// A faction's scheme against a location. Objective i of the plan is ObjectiveTypes[i] done to
    /// the entities ObjectiveEntities[i]; the initiators carry it out, helped by StoredGroup.
    /// </summary>
    [Serializable]
    public class Plan : Entity
    {
        public Location PlanLocation;
        public List<Architect> PlanInitiators = new List<Architect>();
        public List<string> ObjectiveTypes = new List<string>();
        public List<List<Entity>> ObjectiveEntities = new List<List<Entity>>();
        public Group StoredGroup;
        public bool Complete;

        /// <summary>
        /// Whether the plan has been stopped for good: it never completed and none of its
        /// initiators is left alive and free to carry it out. The reason says why.
        /// </summary>
        public (bool foiled, string reason) Foiled()
        {
            if (!Complete && PlanInitiators.All(a => !a.IsAlive || a.Bound))
            {
                return (true, $"No one is left to carry out {Name}.");
            }
            return (false, "");
        }
    }
}
