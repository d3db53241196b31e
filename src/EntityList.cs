using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    /// <summary>
    /// A list of entities whose filters keep the list type, so that a filtered list can be
    /// stored where an EntityList is expected.
    /// </summary>
    [Serializable]
    public class EntityList<T> : List<T>
    {
        public EntityList() { }

        public EntityList(IEnumerable<T> collection) : base(collection) { }

        public EntityList<T> Where(Func<T, bool> predicate) => new EntityList<T>(Enumerable.Where(this, predicate));

        public EntityList<TResult> Select<TResult>(Func<T, TResult> selector) => new EntityList<TResult>(Enumerable.Select(this, selector));

        public EntityList<T> Distinct() => new EntityList<T>(Enumerable.Distinct(this));
    }
}
