/*
 * A mutable trinket space kept in a string-keyed dictionary, also usable as a read-only
 * dictionary. The constructors copy the given pairs into a new dictionary, and later pairs replace
 * earlier ones under the same key. FromSafeDictionary instead keeps the caller's dictionary, so
 * later changes on either side are shared. Reads complete at once and are wrapped in ValueTasks.
 * Keys use the default string comparer, so "Order" and "order" are different names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>A trinket space held in a dictionary.</summary>
    [Serializable]
    public class TrinketDictionary : IMutableTrinketSpace, IReadOnlyDictionary<string, Trinket>
    {
        /// <summary>
        /// The only storage. It is shared with the caller when the instance comes from
        /// FromSafeDictionary.
        /// </summary>
        private readonly Dictionary<string, Trinket> trinkets;

        public TrinketDictionary()
        {
            trinkets = new Dictionary<string, Trinket>();
        }

        public TrinketDictionary(string name, Trinket trinket) : this()
        {
            trinkets[name] = trinket;
        }

        /// <summary>
        /// Uses the indexer rather than Add, so a duplicate key keeps its last value instead of
        /// throwing.
        /// </summary>
        public TrinketDictionary(IEnumerable<KeyValuePair<string, Trinket>> trinkets) : this()
        {
            foreach (var pair in trinkets)
            {
                this.trinkets[pair.Key] = pair.Value;
            }
        }

        public TrinketDictionary(IDictionary<string, Trinket> trinkets) : this((IEnumerable<KeyValuePair<string, Trinket>>)trinkets)
        {
        }

        /// <summary>
        /// A Dictionary is both an IDictionary and an IReadOnlyDictionary, so without this overload
        /// a call with one would be ambiguous. The cast routes every overload to the copying
        /// constructor.
        /// </summary>
        public TrinketDictionary(Dictionary<string, Trinket> trinkets) : this((IEnumerable<KeyValuePair<string, Trinket>>)trinkets)
        {
        }

        public TrinketDictionary(IReadOnlyDictionary<string, Trinket> trinkets) : this((IEnumerable<KeyValuePair<string, Trinket>>)trinkets)
        {
        }

        /// <summary>
        /// Stores the given dictionary itself instead of a copy.
        /// </summary>
        private TrinketDictionary(Dictionary<string, Trinket> trinkets, bool wrap)
        {
            this.trinkets = trinkets;
        }

        /// <summary>
        /// A TrinketDictionary comes back as the same instance, not a copy. Null input gives a new
        /// empty dictionary.
        /// </summary>
        public static TrinketDictionary FromReadOnlyDictionary(IReadOnlyDictionary<string, Trinket> input) =>
            input as TrinketDictionary ?? new TrinketDictionary((IEnumerable<KeyValuePair<string, Trinket>>)input ?? Enumerable.Empty<KeyValuePair<string, Trinket>>());

        /// <summary>Uses <paramref name="dictionary"/> itself (no copy); the caller hands it over.</summary>
        public static TrinketDictionary FromSafeDictionary(Dictionary<string, Trinket> dictionary) => new TrinketDictionary(dictionary, true);

        /// <summary>Reads every value of <paramref name="space"/>.</summary>
        public static ValueTask<TrinketDictionary> Create(ITrinketSpace space) =>
            space is TrinketDictionary d ? new ValueTask<TrinketDictionary>(new TrinketDictionary(d)) : space.ToTrinketDictionary();

        public Trinket this[string name]
        {
            // A missing name throws KeyNotFoundException naming it. The setter adds or overwrites.
            get => trinkets.TryGetValue(name, out var t) ? t : throw new KeyNotFoundException("No value for " + name);
            set => trinkets[name] = value;
        }

        /// <summary>
        /// Unlike the indexer and Write, this throws when the name already exists.
        /// </summary>
        public void Add(string name, Trinket trinket) => trinkets.Add(name, trinket);

        public bool Remove(string name) => trinkets.Remove(name);

        /// <summary>
        /// A null name gives false instead of the dictionary's exception. ContainsKey inherits
        /// this, but TryGetValue does not.
        /// </summary>
        public bool Contains(string name) => name != null && trinkets.ContainsKey(name);

        public bool ContainsKey(string key) => Contains(key);

        public bool TryGetValue(string key, out Trinket value) => trinkets.TryGetValue(key, out value);

        /// <summary>
        /// For a missing name the exception comes from the indexer at the call, not from the
        /// awaited task.
        /// </summary>
        public ValueTask<Trinket> Read(string name) => new ValueTask<Trinket>(this[name]);

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            if (name != null && trinkets.TryGetValue(name, out var trinket))
            {
                task = new ValueTask<Trinket>(trinket);
                return true;
            }
            task = default;
            return false;
        }

        /// <summary>
        /// Adds or overwrites, like the indexer setter.
        /// </summary>
        public void Write(string name, Trinket trinket) => trinkets[name] = trinket;

        /// <summary>
        /// Names and Keys are live views of the same key collection.
        /// </summary>
        public IEnumerable<string> Names => trinkets.Keys;

        public IEnumerable<string> Keys => trinkets.Keys;

        public IEnumerable<Trinket> Values => trinkets.Values;

        public int Count => trinkets.Count;

        public IEnumerator<KeyValuePair<string, Trinket>> GetEnumerator() => trinkets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// A copy, so changing it leaves this space unchanged.
        /// </summary>
        public Dictionary<string, Trinket> ToDictionary() => new Dictionary<string, Trinket>(trinkets);
    }
}
