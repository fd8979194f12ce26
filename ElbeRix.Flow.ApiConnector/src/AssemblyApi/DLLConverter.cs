/*
 * Converts between .NET types and values and the workflow's variable and trinket model.
 * IsSimpleType and GetElementTypeOrNull classify every type as simple, table (a collection) or
 * record, and this choice decides the branch in every other method. Convert and the description
 * builders walk a type's data members recursively. ConvertToTrinket and ConvertFromTrinket walk
 * values in the same shape in opposite directions, blocking on the asynchronous binary calls and
 * using the treasurer for binary content. ConvertSimple handles the leaf values, and ToCollection
 * rebuilds arrays or lists from converted elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    /// <summary>
    /// Maps .NET types to workflow variables and parameter descriptions, and .NET values to and
    /// from trinkets: a simple value (text, number, boolean, date, enum, binary: bytes, a stream or a
    /// treasure) is a simple trinket, a collection is a table (one row per element), any other object
    /// is a record of its public properties and fields.
    /// </summary>
    public static class DLLConverter
    {
        /// <summary>
        /// Public instance members only, so static, private and protected members never become
        /// record fields by default.
        /// </summary>
        private const BindingFlags DefaultMemberFlags = BindingFlags.Instance | BindingFlags.Public;

        /// <summary>The column name of a table of simple values.</summary>
        public const string ValueColumnName = "Value";

        public static bool IsSimpleType(Type type)
        {
            // Nullable types are judged by their underlying type, so int? counts as simple like
            // int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            // object counts as simple, so a member of type object is kept as one value and not
            // expanded into a record.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                   || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(byte[])
                   || typeof(Stream).IsAssignableFrom(type) || type == typeof(Treasure) || type == typeof(object);
        }

        /// <summary>The element type of a collection type (not string or byte[]), or null.</summary>
        public static Type GetElementTypeOrNull(Type type)
        {
            // Strings and byte arrays implement IEnumerable, but here they are single values, not
            // tables.
            if (type == typeof(string) || type == typeof(byte[]) || IsSimpleType(type))
            {
                return null;
            }

            if (type.IsArray)
            {
                return type.GetElementType();
            }

            // Either the type itself is IEnumerable<T>, or the first IEnumerable<T> interface it
            // implements is used.
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            // Dictionaries and types without a generic IEnumerable are not tables; GetVariableType
            // then treats them as records.
            if (enumerable == null || typeof(IDictionary).IsAssignableFrom(type))
            {
                return null;
            }

            // For List<Order>, or for Order[] above, the element type is Order.
            return enumerable.GetGenericArguments()[0];
        }

        public static WorkflowVariable.VariableType GetVariableType(Type type)
        {
            // A null type is treated as simple.
            if (type == null || IsSimpleType(type))
            {
                return WorkflowVariable.VariableType.Simple;
            }

            // A collection is a table, and any other non-simple type is a record.
            return GetElementTypeOrNull(type) != null ? WorkflowVariable.VariableType.Table : WorkflowVariable.VariableType.Record;
        }

        /// <summary>The members of a record type that become fields.</summary>
        public static IEnumerable<MemberInfo> GetDataMembers(Type type, BindingFlags bindingFlags = DefaultMemberFlags)
        {
            // Only readable properties without index parameters are included, so indexers are
            // never fields; properties come before fields.
            var properties = type.GetProperties(bindingFlags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).Cast<MemberInfo>();
            // Static fields are dropped explicitly, because the caller's flags may include Static.
            var fields = type.GetFields(bindingFlags).Where(f => !f.IsStatic).Cast<MemberInfo>();
            return properties.Concat(fields);
        }

        /// <summary>
        /// Any member that is not a property is assumed to be a field, which holds for the output
        /// of GetDataMembers.
        /// </summary>
        private static Type MemberType(MemberInfo member) => member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;

        /// <summary>
        /// A ParameterDisplayName attribute wins over DisplayName, and the member name is the last
        /// fallback.
        /// </summary>
        private static string MemberDisplayName(MemberInfo member) =>
            member.GetCustomAttribute<ParameterDisplayNameAttribute>()?.DisplayName ?? member.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? member.Name;

        /// <summary>The workflow variable a value of the type is stored in.</summary>
        public static WorkflowVariable Convert(Type type, string name)
        {
            switch (GetVariableType(type))
            {
                case WorkflowVariable.VariableType.Table:
                    var elementType = GetElementTypeOrNull(type);
                    // A table of simple values gets a single column named Value; a table of
                    // records gets one column per data member of the element type, built
                    // recursively.
                    return new TableVariable(name, IsSimpleType(elementType)
                        ? new WorkflowVariable[] { new SimpleVariable(ValueColumnName) }
                        : GetDataMembers(elementType).Select(m => Convert(MemberType(m), m.Name)));
                case WorkflowVariable.VariableType.Record:
                    // Each data member becomes a sub-variable, converted by the same rules under
                    // the member's name.
                    return new RecordVariable(name, GetDataMembers(type).Select(m => Convert(MemberType(m), m.Name)));
                default:
                    return new SimpleVariable(name);
            }
        }

        /// <param name="allowedValuesOrNull">The values the parameter may take (the names of an enum type when null).</param>
        public static InputParameterDescription GetInputParameterDescription(string identifier, string displayName, bool isMandatory, Type type, string[] allowedValuesOrNull = null,
                                                                             BindingFlags bindingFlags = DefaultMemberFlags, string validationPattern = null, string description = null)
            => GetInputParameterDescription(identifier, displayName, isMandatory, type, allowedValuesOrNull, bindingFlags, validationPattern, description, new List<Type>());

        /// <summary>A member of a type that already stands twice on the path is left out, so a self-nesting type is described two levels deep.</summary>
        private static InputParameterDescription GetInputParameterDescription(string identifier, string displayName, bool isMandatory, Type type, string[] allowedValuesOrNull,
                                                                              BindingFlags bindingFlags, string validationPattern, string description, List<Type> path)
        {
            // Contents describe the element type of a collection, so an Order[] input lists the
            // members of Order.
            var contentType = GetElementTypeOrNull(type) ?? type;
            // A new list is built here, so sibling members each extend their own copy of the path
            // and do not see each other's entries.
            path = path.Concat(new[] { contentType }).ToList();
            // Trace for a class Node with a property Parent of type Node: the path [Node] lets
            // Parent in, and inside Parent the path [Node, Node] leaves the next Parent out.
            var contents = IsSimpleType(contentType)
                ? new List<MethodParameterDescription>()
                : GetDataMembers(contentType, bindingFlags)
                  .Where(m => path.Count(t => t == (GetElementTypeOrNull(MemberType(m)) ?? MemberType(m))) < 2)
                  .Select(m => (MethodParameterDescription)GetInputParameterDescription(m.Name, MemberDisplayName(m), false, MemberType(m), null, bindingFlags,
                                                                                       m.GetCustomAttribute<ParameterPatternAttribute>()?.Pattern,
                                                                                       m.GetCustomAttribute<DescriptionAttribute>()?.Description, path))
                  .ToList();

            // Member inputs are never mandatory. An identifier containing "password" in any letter
            // case marks the input as protected.
            var input = new InputParameterDescription(identifier, displayName, GetVariableType(type), contents, isMandatory)
            {
                DotNetType = type,
                AllowedValues = allowedValuesOrNull,
                ValidationPattern = validationPattern,
                Description = description,
                IsProtected = identifier?.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0
            };
            // Nullable enums also get their names as allowed values, unless the caller gave its
            // own list.
            var enumType = Nullable.GetUnderlyingType(type) ?? type;
            if (enumType.IsEnum && allowedValuesOrNull == null)
            {
                input.AllowedValues = Enum.GetNames(enumType);
            }

            // Record inputs start in CustomRecord mode, which AssemblyCaller builds from their
            // member inputs; simple and table inputs start NotSet.
            input.RuntimeValue = new RuntimeConfiguration { Mode = GetVariableType(type) == WorkflowVariable.VariableType.Record ? RuntimeMode.CustomRecord : RuntimeMode.NotSet };
            return input;
        }

        public static OutputParamterDescription GetOutputParamterDescription(string identifier, string displayName, Type type, BindingFlags bindingFlags = DefaultMemberFlags)
        {
            // Unlike inputs, outputs get no guard against self-nesting types; every data member is
            // described recursively.
            var contentType = GetElementTypeOrNull(type) ?? type;
            var contents = IsSimpleType(contentType)
                ? new List<MethodParameterDescription>()
                : GetDataMembers(contentType, bindingFlags)
                  .Select(m => (MethodParameterDescription)GetOutputParamterDescription(m.Name, MemberDisplayName(m), MemberType(m), bindingFlags))
                  .ToList();
            return new OutputParamterDescription(identifier, displayName, GetVariableType(type), contents) { DotNetType = type };
        }

        public static Trinket ConvertToTrinket(object value, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            // A null value has no runtime type, so it is converted as text.
            return ConvertToTrinket(value?.GetType() ?? typeof(string), value, treasurer, tableTrinketFactory);
        }

        public static Trinket ConvertToTrinket(Type type, object value, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            return ConvertToTrinket(type, value, null, treasurer, tableTrinketFactory);
        }

        /// <summary>
        /// Converts a value; with an output description, omitted members are left out and a table
        /// keeps at most RowLimit rows (0 = all).
        /// </summary>
        public static Trinket ConvertToTrinket(Type type, object value, OutputParamterDescription descriptionOrNull, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            // A value that is already a trinket is passed through unchanged.
            if (value is Trinket trinket)
            {
                return trinket;
            }

            // A declared type of object, an interface or an abstract class is replaced by the
            // value's runtime type so its real members can be read; a null type with no value
            // falls back to string.
            type = value != null && (type == null || type == typeof(object) || type.IsInterface || type.IsAbstract) ? value.GetType() : type ?? typeof(string);
            if (value is byte[] bytes)
            {
                // The bytes are wrapped in a memory stream and stored as binary content; the
                // asynchronous call runs on a pool thread and this thread blocks until it ends.
                return Task.Run(async () => await BinaryStreamTrinket.FromStream(new MemoryStream(bytes), treasurer)).GetAwaiter().GetResult();
            }

            if (value is Stream stream)
            {
                // The stream is passed on as it is; this method does not dispose of it.
                return Task.Run(async () => await BinaryStreamTrinket.FromStream(stream, treasurer)).GetAwaiter().GetResult();
            }

            if (value is Treasure treasure)
            {
                return BinaryStreamTrinket.FromTreasure(treasure, treasurer);
            }

            // Simple values, including null for a simple type, become a simple trinket.
            if (IsSimpleType(type))
            {
                return SimpleTrinket.ConvertToTrinket(value);
            }

            // Member descriptions exist only when an output description is given, and they carry
            // the Omitted flags and nested row limits.
            var members = descriptionOrNull?.ComplexContents.OfType<OutputParamterDescription>().ToList();
            var elementType = GetElementTypeOrNull(type);
            if (elementType != null)
            {
                // A null collection becomes an empty table.
                var rows = ((IEnumerable)value)?.Cast<object>() ?? Enumerable.Empty<object>();
                if (descriptionOrNull != null && descriptionOrNull.RowLimit > 0)
                {
                    // A list of 1000 elements with RowLimit 10 gives 10 rows; with RowLimit 0 all
                    // 1000 are kept.
                    rows = rows.Take(descriptionOrNull.RowLimit);
                }

                if (IsSimpleType(elementType))
                {
                    // Each element becomes one row with a single Value cell.
                    return new TableTrinket(new MemoryTableTrinketDataProvider(new[] { ValueColumnName },
                        rows.Select(r => new[] { ConvertToTrinket(elementType, r, null, treasurer, tableTrinketFactory) }).ToList()));
                }

                // Columns are the element's data members minus omitted ones, named by member name;
                // a null element gives a row whose cells are all converted from null.
                var columns = RecordMembers(elementType, members).ToList();
                return new TableTrinket(new MemoryTableTrinketDataProvider(columns.Select(c => c.Member.Name).ToList(),
                    rows.Select(r => columns.Select(c => ConvertToTrinket(MemberType(c.Member), r == null ? null : GetValue(c.Member, r), c.Description, treasurer, tableTrinketFactory)).ToList()).ToList()));
            }

            // A null record value becomes the shared empty record trinket, which
            // ConvertFromTrinket turns back into null or the zero value.
            if (value == null)
            {
                return NilRecordTrinket.Instance;
            }

            // Each member is converted recursively with its declared type and its own
            // sub-description, so nested row limits and omissions apply.
            return new RecordTrinket(RecordMembers(type, members).Select(c => new KeyValuePair<string, Trinket>(
                c.Member.Name, ConvertToTrinket(MemberType(c.Member), GetValue(c.Member, value), c.Description, treasurer, tableTrinketFactory))));
        }

        private static IEnumerable<(MemberInfo Member, OutputParamterDescription Description)> RecordMembers(Type type, List<OutputParamterDescription> membersOrNull)
        {
            foreach (var member in GetDataMembers(type))
            {
                // Descriptions are matched by identifier equal to the member name; a member
                // without a description is kept.
                var description = membersOrNull?.FirstOrDefault(m => m.Identifier == member.Name);
                if (description != null && description.Omitted)
                {
                    continue;
                }

                yield return (member, description);
            }
        }

        private static object GetValue(MemberInfo member, object target) => member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)member).GetValue(target);

        private static void SetValue(MemberInfo member, object target, object value)
        {
            if (member is PropertyInfo p)
            {
                // Read-only properties are skipped silently.
                if (p.CanWrite)
                {
                    p.SetValue(target, value);
                }
            }
            else
            {
                ((FieldInfo)member).SetValue(target, value);
            }
        }

        /// <summary>Converts a trinket to a value of the given .NET type.</summary>
        public static object ConvertFromTrinket(Type type, Trinket trinket, ITreasurer treasurerOrNull = null)
        {
            // A missing or nil trinket gives the zero value for value types and null otherwise.
            if (trinket == null || trinket is NilRecordTrinket)
            {
                return DefaultOf(type);
            }

            // An object target receives the trinket's native value, and a target that the trinket
            // already satisfies receives the trinket itself.
            if (type == typeof(object) || type.IsInstanceOfType(trinket))
            {
                return type == typeof(object) ? trinket.ToNativeType() : trinket;
            }

            // Binary content is read fully into memory, blocking on the asynchronous read; a
            // Stream target gets a new memory stream over the bytes.
            if (type == typeof(byte[]) || typeof(Stream).IsAssignableFrom(type))
            {
                var binary = trinket.ConvertToBinaryStreamTrinket(treasurerOrNull);
                var bytes = Task.Run(async () => await binary.ToByteArray()).GetAwaiter().GetResult();
                return type == typeof(byte[]) ? bytes : new MemoryStream(bytes);
            }

            if (IsSimpleType(type))
            {
                return ConvertSimple(type, trinket);
            }

            var elementType = GetElementTypeOrNull(type);
            if (elementType != null)
            {
                // A table gives one element per row, and a single record is accepted as a
                // one-element collection; any other trinket gives an empty collection.
                var table = trinket as TableTrinket;
                var elements = new List<object>();
                if (table != null)
                {
                    foreach (var record in Task.Run(async () => await table.ToRecords()).GetAwaiter().GetResult())
                    {
                        // A simple element is read from the Value column, or from the first column
                        // when no column is named Value.
                        elements.Add(IsSimpleType(elementType)
                            ? ConvertFromTrinket(elementType, record.ContainsKey(ValueColumnName) ? record[ValueColumnName] : record.Values.FirstOrDefault(), treasurerOrNull)
                            : ConvertFromTrinket(elementType, record, treasurerOrNull));
                    }
                }
                else if (trinket is RecordTrinket single)
                {
                    elements.Add(ConvertFromTrinket(elementType, single, treasurerOrNull));
                }

                return ToCollection(type, elementType, elements);
            }

            // A non-collection, non-simple target needs a record trinket; any other trinket
            // throws.
            var recordTrinket = trinket as RecordTrinket ?? throw new InvalidCastException($"A record is needed for a value of type {type.Name}.");
            // The target needs a public parameterless constructor.
            var result = Activator.CreateInstance(type);
            foreach (var member in GetDataMembers(type))
            {
                // Members absent from the record keep the values the constructor gave them.
                if (recordTrinket.TryGetValue(member.Name, out var memberTrinket))
                {
                    SetValue(member, result, ConvertFromTrinket(MemberType(member), memberTrinket, treasurerOrNull));
                }
            }

            return result;
        }

        /// <summary>Builds an array or list of the collection type from the elements.</summary>
        public static object ToCollection(Type collectionType, Type elementType, IList<object> elements)
        {
            // An array is built first, because it fits array types and interfaces that arrays
            // implement, such as IList<T> or IEnumerable<T>.
            var array = Array.CreateInstance(elementType, elements.Count);
            for (var i = 0; i < elements.Count; i++)
            {
                array.SetValue(elements[i], i);
            }

            if (collectionType.IsAssignableFrom(array.GetType()))
            {
                return array;
            }

            // Other interface types get a List<T> of the element type; concrete types are created
            // with their parameterless constructor and filled through the non-generic IList.
            var list = (IList)Activator.CreateInstance(collectionType.IsInterface ? typeof(List<>).MakeGenericType(elementType) : collectionType);
            foreach (var element in elements)
            {
                list.Add(element);
            }

            return list;
        }

        /// <summary>Converts text or a simple value to a value of a simple .NET type.</summary>
        public static object ConvertSimple(Type type, object value)
        {
            if (value is Trinket trinket)
            {
                value = trinket.ToNativeType();
            }

            var target = Nullable.GetUnderlyingType(type) ?? type;
            // Null, or empty text for a non-string target, gives the default: null for int? and 0
            // for int.
            if (value == null || value is string empty && empty.Length == 0 && target != typeof(string))
            {
                return DefaultOf(type);
            }

            if (target.IsInstanceOfType(value))
            {
                return value;
            }

            if (target.IsEnum)
            {
                // Names are matched case-insensitively, so "red" matches Red; Enum.Parse also
                // accepts numeric text and throws for unknown names.
                return Enum.Parse(target, System.Convert.ToString(value, CultureInfo.InvariantCulture), true);
            }

            if (target == typeof(bool) && value is string boolText)
            {
                // TrinketConvert's boolean parsing is tried first; bool.Parse then accepts only
                // "true" or "false" in any letter case and throws for other text.
                return TrinketConvert.TryParseBoolean(boolText, out var flag) ? flag : bool.Parse(boolText);
            }

            if (target == typeof(Guid) || target == typeof(TimeSpan) || target == typeof(DateTimeOffset))
            {
                // These types are parsed from invariant text through their TypeDescriptor
                // converters.
                return TypeDescriptor.GetConverter(target).ConvertFromInvariantString(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            }

            if (target == typeof(string))
            {
                // Dates are written in the round-trip "o" format; other values use invariant
                // formatting, so 1.5 becomes "1.5" in every culture.
                return value is DateTime date ? date.ToString("o", CultureInfo.InvariantCulture) : System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            // All remaining conversions use invariant culture, so "1.5" becomes the double 1.5 in
            // every culture; values that cannot be converted throw.
            return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// For a Nullable type, Activator.CreateInstance returns null, so int? yields null here
        /// while int yields 0.
        /// </summary>
        private static object DefaultOf(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
