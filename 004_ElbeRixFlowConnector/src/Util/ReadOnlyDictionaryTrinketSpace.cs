using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    // TEMPORARY copy (conndb, issue #16): this type belongs to the engine (072, ElbeRix.Flow.Engine.Runtime.Data),
    // where 052's EventRegistrerService needs it too. Delete this file once 072 has it.
    /// <summary>The entries of a read-only dictionary as a trinket space (not copied).</summary>
    internal class ReadOnlyDictionaryTrinketSpace : Runtime.ITrinketSpace
    {
        private readonly IReadOnlyDictionary<string, Trinket> trinkets;

        public ReadOnlyDictionaryTrinketSpace(IReadOnlyDictionary<string, Trinket> trinkets)
        {
            this.trinkets = trinkets;
        }

        public bool Contains(string name) => name != null && trinkets.ContainsKey(name);

        public ValueTask<Trinket> Read(string name) =>
            trinkets.TryGetValue(name, out var trinket) ? new ValueTask<Trinket>(trinket) : throw new KeyNotFoundException($"No variable '{name}'.");

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            var found = Contains(name);
            task = found ? new ValueTask<Trinket>(trinkets[name]) : default;
            return found;
        }

        public IEnumerable<string> Names => trinkets.Keys;
    }
}
