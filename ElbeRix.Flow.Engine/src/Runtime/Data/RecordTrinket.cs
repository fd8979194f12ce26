/*
 * Structured values: a record keeps a dictionary of members plus a list giving their order, so
 * enumeration, Keys, Values and printing follow insertion order, while lookups go through the
 * dictionary. No member shown changes a record; With and EnsureTablesStoredOptimally return new
 * ones. With drops the key and appends it, so a replaced field moves to the end: {a, b, c} with a
 * set gives b, c, a. The builder collects fields for the same constructor, and a record variable
 * without a record holds the shared nil value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>A record: named member values. Field names are compared case-sensitively and keep their order.</summary>
    [Serializable]
    public class RecordTrinket : Trinket, IReadOnlyDictionary<string, Trinket>
    {
        /// <summary>
        /// A shared record with no fields.
        /// </summary>
        public static readonly RecordTrinket Empty = new RecordTrinket(new Dictionary<string, Trinket>());

        private readonly List<string> order;
        private readonly Dictionary<string, Trinket> members;

        public RecordTrinket(IEnumerable<KeyValuePair<string, Trinket>> members)
        {
            order = new List<string>();
            this.members = new Dictionary<string, Trinket>();
            // A null sequence gives an empty record. A repeated key keeps its first position and
            // its last value: a=1, b=2, a=3 gives the fields a, b with a = 3. Null values become
            // StringTrinket.Empty.
            foreach (var pair in members ?? Enumerable.Empty<KeyValuePair<string, Trinket>>())
            {
                if (!this.members.ContainsKey(pair.Key))
                {
                    order.Add(pair.Key);
                }
                this.members[pair.Key] = pair.Value ?? StringTrinket.Empty;
            }
        }

        public RecordTrinket(IDictionary<string, Trinket> members) : this((IEnumerable<KeyValuePair<string, Trinket>>)members)
        {
        }

        public RecordTrinket(Dictionary<string, Trinket> members) : this((IEnumerable<KeyValuePair<string, Trinket>>)members)
        {
        }

        /// <summary>A record of any dictionary of trinkets (e.g. of string trinkets).</summary>
        public RecordTrinket(System.Collections.IDictionary members)
            : this(members.Keys.Cast<string>().Select(k => new KeyValuePair<string, Trinket>(k, (Trinket)members[k])))
        {
        }

        /// <summary>The fields <paramref name="keys"/> with the values in the same order.</summary>
        public RecordTrinket(IEnumerable<string> keys, IEnumerable<Trinket> values)
            : this(keys.Zip(values, (k, v) => new KeyValuePair<string, Trinket>(k, v)))
        {
        }

        public RecordTrinket(TrinketDictionary members) : this((IEnumerable<KeyValuePair<string, Trinket>>)members)
        {
        }

        /// <summary>
        /// Reports the Record variable type, as NilRecordTrinket does.
        /// </summary>
        public override WorkflowVariable.VariableType VariableType => WorkflowVariable.VariableType.Record;

        /// <summary>
        /// An unknown field throws KeyNotFoundException; TryGetValue is the form that does not
        /// throw.
        /// </summary>
        public Trinket this[string key] => members.TryGetValue(key, out var value)
            ? value
            : throw new KeyNotFoundException("Record has no field " + key);

        public IEnumerable<string> Keys => order;

        public IEnumerable<Trinket> Values => order.Select(k => members[k]);

        public IEnumerable<string> FieldNames => order;

        public int Count => order.Count;

        public bool ContainsKey(string key) => members.ContainsKey(key);

        public bool TryGetValue(string key, out Trinket value) => members.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<string, Trinket>> GetEnumerator() =>
            order.Select(k => new KeyValuePair<string, Trinket>(k, members[k])).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public Dictionary<string, Trinket> ToDictionary() => order.ToDictionary(k => k, k => members[k]);

        public TrinketDictionary ToTrinketDictionary() => new TrinketDictionary(this);

        /// <summary>A copy with the field set (added or replaced).</summary>
        public RecordTrinket With(string key, Trinket value) =>
            new RecordTrinket(this.Where(p => p.Key != key).Concat(new[] { new KeyValuePair<string, Trinket>(key, value) }));

        /// <summary>
        /// Nested records become nested dictionaries, since each member supplies its own native
        /// value.
        /// </summary>
        public override object ToNativeType() => order.ToDictionary(k => k, k => members[k].ToNativeType());

        /// <summary>Moves every table inside this record (at any depth) into the store of <paramref name="factory"/>.</summary>
        public async ValueTask<RecordTrinket> EnsureTablesStoredOptimally(ITableTrinketFactory factory)
        {
            var result = new List<KeyValuePair<string, Trinket>>();
            // Members are handled one after the other in field order; nested records go through
            // EnsurePrimary, which calls back into this method, so tables at any depth are
            // reached. The result is a new record.
            foreach (var pair in this)
            {
                result.Add(new KeyValuePair<string, Trinket>(pair.Key, await pair.Value.EnsurePrimary(factory).ConfigureAwait(false)));
            }
            return new RecordTrinket(result);
        }

        public override async ValueTask<Trinket> EnsurePrimary(ITableTrinketFactory factory) =>
            await EnsureTablesStoredOptimally(factory).ConfigureAwait(false);

        public override string ToString() => "{" + string.Join(", ", this.Select(p => p.Key + ": " + p.Value)) + "}";

        /// <summary>
        /// Field order is ignored: {a, b} equals {b, a} when the counts match and each field's
        /// values are equal by Equals.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is RecordTrinket other && other.Count == Count && this.All(p => other.TryGetValue(p.Key, out var v) && Equals(v, p.Value));

        public override int GetHashCode() => order.Aggregate(17, (h, k) => h * 31 + k.GetHashCode());
    }

    /// <summary>The value of a record variable that was never given a record.</summary>
    [Serializable]
    public sealed class NilRecordTrinket : Trinket
    {
        /// <summary>
        /// Shared; the private constructor makes it the only instance.
        /// </summary>
        public static readonly NilRecordTrinket Instance = new NilRecordTrinket();

        private NilRecordTrinket()
        {
        }

        public override WorkflowVariable.VariableType VariableType => WorkflowVariable.VariableType.Record;

        /// <summary>
        /// Converts to null natively and to empty text.
        /// </summary>
        public override object ToNativeType() => null;

        public override string ToString() => string.Empty;
    }

    /// <summary>Collects fields and builds a <see cref="RecordTrinket"/>.</summary>
    public class RecordTrinketBuilder
    {
        private readonly List<KeyValuePair<string, Trinket>> fields = new List<KeyValuePair<string, Trinket>>();

        public RecordTrinketBuilder Add(string name, Trinket value)
        {
            // Repeated names are kept here; the record constructor then gives each name its first
            // position and its last value.
            fields.Add(new KeyValuePair<string, Trinket>(name, value));
            return this;
        }

        /// <summary>Adds a .NET value converted as <see cref="SimpleTrinket.ConvertToTrinket"/> converts it.</summary>
        public RecordTrinketBuilder Add(string name, object value) => Add(name, SimpleTrinket.ConvertToTrinket(value));

        /// <summary>
        /// Does the same as Add with an object value.
        /// </summary>
        public RecordTrinketBuilder With(string name, object value) => Add(name, SimpleTrinket.ConvertToTrinket(value));

        public RecordTrinket ToTrinket() => new RecordTrinket(fields);
    }
}
