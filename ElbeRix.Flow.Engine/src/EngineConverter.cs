/*
 * Converts any .NET value into a trinket by recursion. ObjectToTrinketAsync first handles null,
 * existing trinkets and binary data, then simple values, then any sequence, which becomes a table
 * whose rows are the converted items. Any other object becomes a record of its readable public
 * properties. Every nested value is converted with the same treasurer and table factory, while
 * IsSimple and Properties decide which branch a type takes and which members it contributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine
{
    /// <summary>Turns .NET values into trinkets: simple values as they are, byte arrays and streams as treasures,
    /// lists of objects as tables and other objects as records of their public properties.</summary>
    public static class EngineConverter
    {
        /// <summary>
        /// The declared type is consulted only when the value is null; for every other value the
        /// runtime type decides the branch.
        /// </summary>
        public static async ValueTask<Trinket> ObjectToTrinketAsync(Type type, object value, ITreasurer treasurer, ITableTrinketFactory tableFactory)
        {
            switch (value)
            {
                case null:
                    // For example, a null string or int? gives an empty string trinket, while a
                    // null Customer property gives the nil record.
                    return IsSimple(type) || type == typeof(object) ? StringTrinket.Empty : NilRecordTrinket.Instance;
                case Trinket trinket:
                    return trinket;
                case byte[] bytes:
                    // A byte array is wrapped in a memory stream, so arrays and streams take the
                    // same path into the treasurer.
                    return await BinaryStreamTrinket.FromStream(new MemoryStream(bytes), treasurer).ConfigureAwait(false);
                case Stream stream:
                    return await BinaryStreamTrinket.FromStream(stream, treasurer).ConfigureAwait(false);
            }
            var actual = value.GetType();
            if (IsSimple(actual))
            {
                return SimpleTrinket.ConvertToTrinket(value);
            }
            // Strings are enumerable too, but the simple check above has already returned them, so
            // only real sequences reach this branch.
            if (value is IEnumerable sequence)
            {
                // For example, int[] gives int and List<Order> gives Order from its
                // IEnumerable<Order> interface; a non-generic ArrayList gives object.
                var elementType = actual.IsArray ? actual.GetElementType()
                    : actual.GetInterfaces().Concat(new[] { actual }).Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                        .Select(i => i.GetGenericArguments()[0]).FirstOrDefault() ?? typeof(object);
                var rows = new List<RecordTrinket>();
                foreach (var item in sequence)
                {
                    var converted = await ObjectToTrinketAsync(elementType, item, treasurer, tableFactory).ConfigureAwait(false);
                    // Items that do not convert to records, such as numbers, become one-column
                    // rows under "Value".
                    rows.Add(converted as RecordTrinket ?? new RecordTrinket(new[] { new KeyValuePair<string, Trinket>("Value", converted) }));
                }
                // For example, a List<object> of numbers has no simple element type, but its first
                // row's keys still give ["Value"]; an empty List<Order> falls back to Order's
                // property names.
                var columns = IsSimple(elementType) ? new List<string> { "Value" } : rows.FirstOrDefault()?.Keys.ToList() ?? Properties(elementType).Select(p => p.Name).ToList();
                using (var reader = new RecordTrinketEnumerableReader(rows, columns))
                {
                    // The reader is disposed only after the factory has finished reading it,
                    // because the await sits inside the using block.
                    return await (tableFactory ?? TableTrinketFactory.StoreInMemoryFactory()).CreateTableTrinket(reader, columns).ConfigureAwait(false);
                }
            }
            var fields = new List<KeyValuePair<string, Trinket>>();
            foreach (var property in Properties(actual))
            {
                // Each property is converted with its declared type, so a null property follows
                // the null rule above.
                fields.Add(new KeyValuePair<string, Trinket>(property.Name,
                    await ObjectToTrinketAsync(property.PropertyType, property.GetValue(value), treasurer, tableFactory).ConfigureAwait(false)));
            }
            return new RecordTrinket(fields);
        }

        /// <summary>
        /// Indexers are left out because GetValue(value) without index arguments cannot read them.
        /// </summary>
        private static IEnumerable<PropertyInfo> Properties(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0);

        private static bool IsSimple(Type type)
        {
            // Unwrapping Nullable<T> lets int? or DateTime? count as simple, just as int and
            // DateTime do.
            var t = Nullable.GetUnderlyingType(type) ?? type;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(DateTimeOffset) || t == typeof(Guid);
        }
    }
}
