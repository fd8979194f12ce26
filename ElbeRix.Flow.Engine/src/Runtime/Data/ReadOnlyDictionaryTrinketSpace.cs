/*
 * Exposes a dictionary of variables read-only through the trinket space interface; it keeps a
 * reference, so later changes to that dictionary show through.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>The entries of a read-only dictionary as a trinket space (not copied).</summary>
    public class ReadOnlyDictionaryTrinketSpace : Runtime.ITrinketSpace
    {
        private readonly IReadOnlyDictionary<string, Trinket> trinkets;

        public ReadOnlyDictionaryTrinketSpace(IReadOnlyDictionary<string, Trinket> trinkets)
        {
            this.trinkets = trinkets;
        }

        /// <summary>
        /// A null name is reported missing instead of being passed to the dictionary lookup.
        /// </summary>
        public bool Contains(string name) => name != null && trinkets.ContainsKey(name);

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; TryRead is the check that does not
        /// throw.
        /// </summary>
        public ValueTask<Trinket> Read(string name) =>
            trinkets.TryGetValue(name, out var trinket) ? new ValueTask<Trinket>(trinket) : throw new KeyNotFoundException($"No variable '{name}'.");

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            var found = Contains(name);
            // When the name is not found, the out task is default and must not be awaited.
            task = found ? new ValueTask<Trinket>(trinkets[name]) : default;
            return found;
        }

        public IEnumerable<string> Names => trinkets.Keys;
    }

    /// <summary>A trinket space without variables.</summary>
    public class EmptyTrinketSpace : ReadOnlyDictionaryTrinketSpace
    {
        /// <summary>
        /// One shared instance over an empty dictionary.
        /// </summary>
        public static readonly EmptyTrinketSpace Instance = new EmptyTrinketSpace();

        private EmptyTrinketSpace() : base(new Dictionary<string, Trinket>())
        {
        }
    }
}
