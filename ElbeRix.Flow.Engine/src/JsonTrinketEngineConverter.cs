/*
 * Serializes trinkets for Newtonsoft.Json. WriteJson turns a value into a JToken tree with ToToken
 * and writes it, while ReadJson loads a JToken and rebuilds trinkets with FromToken. The optional
 * TypeComplexContents gives the expected variable shape for each top-level name. FromToken passes
 * that shape down through nested objects and arrays, so nulls and missing cells get the right
 * empty value and tables keep their declared columns. The optional treasurer goes to every binary
 * trinket that is read back. Writing tables and trinket spaces blocks on a thread-pool task until
 * their contents are loaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.Trinkets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Flow.Engine
{
    /// <summary>
    /// Writes trinkets as JSON and reads them back: text, numbers, booleans and dates as JSON values,
    /// records as objects, tables as arrays of row objects, binary data as "$binary:&lt;treasure id&gt;"
    /// and a nil record as null. A <see cref="TrinketDictionary"/> is an object of named values.
    /// </summary>
    public class JsonTrinketEngineConverter : JsonConverter
    {
        /// <summary>
        /// A string that starts with this prefix and continues with a parsable Guid is read back as
        /// binary data rather than text.
        /// </summary>
        public const string BinaryPrefix = "$binary:";

        /// <summary>
        /// Null when the parameterless constructor is used; binary trinkets read back are then
        /// created without a treasurer.
        /// </summary>
        private readonly ITreasurer treasurerOrNull;
        /// <summary>
        /// Null means no shapes are known, so every value is read only from the form of its JSON.
        /// </summary>
        private readonly TypeComplexContents typesOrNull;

        public JsonTrinketEngineConverter() : this(null, null)
        {
        }

        public JsonTrinketEngineConverter(ITreasurer treasurer) : this(treasurer, null)
        {
        }

        /// <param name="treasurer">Reads the binary values that are read back.</param>
        /// <param name="types">The expected shapes of named values, so e.g. an empty array reads as a table with its columns.</param>
        public JsonTrinketEngineConverter(ITreasurer treasurer, TypeComplexContents types)
        {
            treasurerOrNull = treasurer;
            typesOrNull = types;
        }

        /// <summary>
        /// Covers every trinket class, the dictionary and any trinket space, so a serializer with
        /// this converter hands all of them to it.
        /// </summary>
        public override bool CanConvert(Type objectType) => typeof(Trinket).IsAssignableFrom(objectType) || objectType == typeof(TrinketDictionary)
            || typeof(Runtime.ITrinketSpace).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => ToToken(value).WriteTo(writer);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The whole value is loaded as a token first, so FromToken can look at its token type
            // and nested tokens.
            var token = JToken.Load(reader);
            // Only these top-level containers are read by name, so only their members are matched
            // against the shapes.
            if (objectType == typeof(TrinketDictionary) || objectType == typeof(Runtime.ITrinketSpace))
            {
                if (token.Type == JTokenType.Null)
                {
                    return null;
                }
                var result = new TrinketDictionary();
                // A top-level token that is neither null nor an object fails at this cast.
                foreach (var property in ((JObject)token).Properties())
                {
                    // Each member's shape is looked up by its own name; members without a known
                    // shape are read from their JSON alone.
                    result[property.Name] = FromToken(property.Value, typesOrNull?.GetOrNull(property.Name));
                }
                return result;
            }
            // A single trinket is read without a shape, so a null here becomes an empty string
            // trinket.
            return FromToken(token, null);
        }

        private static JToken ToToken(object value)
        {
            switch (value)
            {
                case null:
                // A nil record and a null value both write null; only a record shape turns that
                // null back into a nil record.
                case NilRecordTrinket _:
                    return JValue.CreateNull();
                case TrinketDictionary dictionary:
                    return new JObject(dictionary.Select(p => new JProperty(p.Key, ToToken(p.Value))));
                case Runtime.ITrinketSpace space:
                    return new JObject(space.Names.Select(n => new JProperty(n,
                        ToToken(System.Threading.Tasks.Task.Run(async () => await space.Read(n).ConfigureAwait(false)).GetAwaiter().GetResult()))));
                case StringTrinket s:
                    return new JValue(s.Value);
                case NumericTrinket n:
                    // A NaN is written as the string "NaN", which reads back through the string
                    // branch as text.
                    return n.IsNaN ? new JValue("NaN") : new JValue(n.Value.Value);
                case BooleanTrinket b:
                    return new JValue(b.Value);
                case DateTimeTrinket d:
                    return new JValue(d.Value);
                case BinaryStreamTrinket binary:
                    // For example, a treasure with identity 3f2a… is written as "$binary:3f2a…";
                    // the content itself is not written.
                    return new JValue(BinaryPrefix + binary.Treasure.Identity);
                case RecordTrinket record:
                    return new JObject(record.Select(p => new JProperty(p.Key, ToToken(p.Value))));
                case TableTrinket table:
                    // All rows of the table are loaded before writing, and each row is then
                    // written like any other value.
                    var rows = System.Threading.Tasks.Task.Run(async () => await table.ToRecords().ConfigureAwait(false)).GetAwaiter().GetResult();
                    return new JArray(rows.Select(ToToken));
                // Any other trinket kind is written as its ToString text.
                case Trinket other:
                    return new JValue(other.ToString());
                default:
                    throw new JsonSerializationException("Cannot write " + value.GetType().Name + " as a value");
            }
        }

        /// <summary>
        /// The shape, when given, only fills in what the JSON cannot tell: the kind of a null and
        /// the columns of a table.
        /// </summary>
        private Trinket FromToken(JToken token, WorkflowVariable shapeOrNull)
        {
            switch (token.Type)
            {
                case JTokenType.Null:
                case JTokenType.Undefined:
                    // A null with a table shape becomes an empty table with the shape's columns.
                    if (shapeOrNull is TableVariable nullTable)
                    {
                        return TableTrinket.Empty(nullTable.Members.Keys);
                    }
                    // With a record shape, null gives the nil record; with no shape or any other
                    // shape, it gives an empty string.
                    return shapeOrNull is RecordVariable ? NilRecordTrinket.Instance : StringTrinket.Empty;
                case JTokenType.Object:
                    var record = shapeOrNull as ComplexVariable;
                    return new RecordTrinket(((JObject)token).Properties().Select(p =>
                        new KeyValuePair<string, Trinket>(p.Name, FromToken(p.Value, record != null && record.Members.TryGetValue(p.Name, out var m) ? m : null))));
                case JTokenType.Array:
                    var columnsShape = shapeOrNull as ComplexVariable;
                    // Row objects reuse the table shape, so their cells get the member shapes;
                    // other elements become one-column rows under "value".
                    var rows = ((JArray)token).Select(t => t.Type == JTokenType.Object
                        ? (RecordTrinket)FromToken(t, columnsShape)
                        : new RecordTrinket(new[] { new KeyValuePair<string, Trinket>("value", FromToken(t, null)) })).ToList();
                    // For example, with shape members A,B and rows [{"B":1,"C":2}], the columns
                    // are A,B,C: declared members first, then new keys in the order first seen.
                    var columns = columnsShape?.Members.Keys.ToList() ?? new List<string>();
                    foreach (var key in rows.SelectMany(r => r.Keys))
                    {
                        if (!columns.Contains(key))
                        {
                            columns.Add(key);
                        }
                    }
                    // Cells a row lacks are filled with empty strings, so every row has a value
                    // for every column.
                    return new TableTrinket(new MemoryTableTrinketDataProvider(columns,
                        rows.Select(r => columns.Select(c => r.TryGetValue(c, out var v) ? v : StringTrinket.Empty))), columns);
                case JTokenType.Integer:
                case JTokenType.Float:
                    // Integers and floats are both read as decimal, so 1 and 1.0 give the same
                    // numeric trinket.
                    return NumericTrinket.Create(token.Value<decimal>());
                case JTokenType.Boolean:
                    return BooleanTrinket.Get(token.Value<bool>());
                case JTokenType.Date:
                    // Date tokens arrive only when the reader's date parsing has turned the text
                    // into a date; otherwise dates arrive as strings and stay text.
                    return new DateTimeTrinket(token.Value<DateTime>());
                default:
                    // Strings are taken as they are; other values such as GUIDs or URIs become
                    // invariant-culture text.
                    var text = token.Type == JTokenType.String ? token.Value<string>() : Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
                    // For example, "$binary:" followed by a valid Guid becomes a binary trinket,
                    // while "$binary:abc" fails the Guid parse and stays a string.
                    if (text != null && text.StartsWith(BinaryPrefix, StringComparison.Ordinal) && Guid.TryParse(text.Substring(BinaryPrefix.Length), out var id))
                    {
                        return BinaryStreamTrinket.FromTreasure(new Treasure(id), treasurerOrNull);
                    }
                    return StringTrinket.Create(text);
            }
        }
    }
}
