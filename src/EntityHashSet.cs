/*
 * Adds only constructors to HashSet, so equality and duplicate handling stay those of the default
 * comparer.
 */
using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// A set of entities, each held once.
    /// </summary>
    [Serializable]
    public class EntityHashSet<T> : HashSet<T>
    {
        public EntityHashSet() { }

        /// <summary>
        /// Duplicates in the sequence collapse into one member.
        /// </summary>
        public EntityHashSet(IEnumerable<T> collection) : base(collection) { }

        /// <summary>
        /// Serialization calls this to rebuild a saved set.
        /// </summary>
        protected EntityHashSet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
