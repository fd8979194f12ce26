/*
 * Restricts another value space to a fixed set of names: each lookup first checks the name against
 * a set built once at construction, then hands the call to the inner space, so the inner space is
 * asked only about names in the set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.Trinkets
{
    /// <summary>The values of <paramref name="inner"/> that have one of the given names, and no others.</summary>
    public class IntersectingTrinketSpace : ITrinketSpace
    {
        private readonly ITrinketSpace inner;
        private readonly HashSet<string> names;

        public IntersectingTrinketSpace(ITrinketSpace inner, IEnumerable<string> names)
        {
            this.inner = inner;
            // A null list of names yields an empty set, so no value is visible; duplicate names
            // collapse into one.
            this.names = new HashSet<string>(names ?? Enumerable.Empty<string>());
        }

        public bool Contains(string name) => names.Contains(name) && inner.Contains(name);

        public ValueTask<Trinket> Read(string name) =>
            names.Contains(name) ? inner.Read(name) : throw new KeyNotFoundException("No value for " + name);

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            if (names.Contains(name))
            {
                return inner.TryRead(name, out task);
            }
            task = default;
            return false;
        }

        public IEnumerable<string> Names => inner.Names.Where(names.Contains);
    }
}
