/*
 * Turns object graphs into nested string-keyed dictionaries, lists and plain values and back,
 * reading and writing instance fields by reflection. Each Format or Unformat call builds a fresh
 * Packer or Unpacker, so the id tables that keep shared references and cycles exist for that one
 * call only. The Packer gives each non-plain object an id on its first visit and writes a "$ref"
 * to that id on later visits. The Unpacker registers each object under its id before reading its
 * members, so a "$ref" back to an object still being built finds it. When the whole graph is read,
 * [OnDeserialized] methods run on the created non-array objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace ElbeRix.Framework.Serialization.Reflection
{
    /// <summary>
    /// Resolves type names among the loaded assemblies.
    /// </summary>
    public class ReflectionTypeResolver : IUnpackingTypeResolver
    {
        /// <summary>
        /// Holds no state, so this one instance can serve every caller.
        /// </summary>
        public static ReflectionTypeResolver Instance { get; } = new ReflectionTypeResolver();

        /// <summary>
        /// Type.GetType is tried first, which handles assembly-qualified names. A bare full name
        /// then falls through to a scan of the assemblies already loaded in the current domain, and
        /// the first one that defines the name wins. A name from an assembly not yet loaded gives
        /// null.
        /// </summary>
        public Type ResolveType(string typeName)
        {
            // Null or empty gives null rather than an exception from Type.GetType.
            if (string.IsNullOrEmpty(typeName))
                return null;
            var type = Type.GetType(typeName, false);
            if (type != null)
                return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName, false);
                if (type != null)
                    return type;
            }
            return null;
        }
    }

    /// <summary>
    /// Formats object graphs by their instance fields (public or not, [NonSerialized] ones left out), keeping
    /// shared references and cycles ("$id"/"$ref"). Plain values (numbers, text, dates, Guids, enums, XML) stay
    /// plain; a type whose converter (from the context) converts to and from a string is packed as that string;
    /// collections and dictionaries as lists of their items. Type names are looked up in the given assemblies
    /// first, then through the context's type resolver. Delegates, reflection objects, streams, tasks, threads
    /// and handles cannot be packed. After an object is unpacked its [OnDeserialized] methods run with the packing
    /// context as StreamingContext.Context.
    /// </summary>
    public class ReflectionFormatter : Formatter
    {
        /// <summary>
        /// Every reserved key starts with '$', which no C# field name can, so none of them clashes
        /// with a key made by FieldKey.
        /// </summary>
        private const string TypeKey = "$type";
        private const string IdKey = "$id";
        private const string RefKey = "$ref";
        private const string ValueKey = "$value";
        private const string ItemsKey = "$items";
        private readonly HashSet<Assembly> _assemblies;

        public ReflectionFormatter(params Assembly[] assemblies)
        {
            // A null assembly list gives an empty set, and ResolveType then relies on the
            // context's resolver alone.
            _assemblies = new HashSet<Assembly>(assemblies ?? new Assembly[0]);
        }

        /// <summary>
        /// A new Packer per call means ids never carry over between calls, so one formatter can be
        /// reused for any number of calls.
        /// </summary>
        public override object Format(object value, PackingContext context) => new Packer(this, context).Format(value);

        public override object Unformat(object formatted, Type type, PackingContext context) => new Unpacker(this, context).Unformat(formatted, type);

        /// <summary>
        /// Plain values get no "$id", so two references to one byte array or XElement unpack as two
        /// separate copies.
        /// </summary>
        private static bool IsPlain(Type type)
            => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(Guid) || type == typeof(DateTime)
               || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(byte[]) || type == typeof(XElement) || type == typeof(XDocument);

        /// <summary>
        /// Checked against an object's runtime type in both directions. Fields declared as
        /// delegates or pointers never reach this check because Fields drops them.
        /// </summary>
        private static bool IsPackable(Type type)
            => !(typeof(Delegate).IsAssignableFrom(type) || typeof(MemberInfo).IsAssignableFrom(type) || typeof(System.IO.Stream).IsAssignableFrom(type)
                 || typeof(System.Threading.Tasks.Task).IsAssignableFrom(type) || typeof(System.Threading.Thread).IsAssignableFrom(type)
                 || typeof(System.Threading.WaitHandle).IsAssignableFrom(type) || type == typeof(IntPtr) || type == typeof(UIntPtr) || type.IsPointer);

        /// <summary>
        /// The given assemblies come before the context's resolver, so a type defined there wins
        /// over one with the same full name elsewhere.
        /// </summary>
        private Type ResolveType(string name, PackingContext context)
            => _assemblies.Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null) ?? context.TypeResolver.ResolveType(name);

        /// <summary>
        /// Walks from the runtime type up to, but not including, object, and asks each level for
        /// its DeclaredOnly fields. That is how private fields of base classes are reached, which
        /// GetFields on the derived type alone leaves out. Fields dropped here are neither written
        /// nor read back, so after unpacking they hold whatever the constructor set, or their
        /// default when no constructor ran.
        /// </summary>
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.FieldType.IsPointer)
                        yield return field;
                }
            }
        }

        /// <summary>
        /// A base-class field is keyed with its declaring class's short name, so it cannot collide
        /// with a derived field of the same name. With B : A and both declaring _x, packing a B
        /// gives "_x" for B's field and "A._x" for A's.
        /// </summary>
        private static string FieldKey(FieldInfo field, Type type)
            => field.DeclaringType == type ? field.Name : field.DeclaringType.Name + "." + field.Name;

        /// <summary>
        /// A null from the resolver is refused, and so is the base TypeConverter class, by its
        /// exact type. Only a derived converter that claims both directions to string is used;
        /// otherwise null comes back and the object is packed by its fields.
        /// </summary>
        private static TypeConverter StringConverter(PackingContext context, Type type, ITypeDescriptorContext descriptorContext)
        {
            var converter = context.TypeConverterResolver(type);
            return converter != null && converter.GetType() != typeof(TypeConverter)
                   && converter.CanConvertTo(descriptorContext, typeof(string)) && converter.CanConvertFrom(descriptorContext, typeof(string))
                ? converter
                : null;
        }

        /// <summary>
        /// Each branch uses a culture-free round-trip form that PlainFromFormatted parses back: "o"
        /// for dates, "c" for TimeSpan, Base64 for bytes, and names for enums (flags as "A, B",
        /// which Enum.Parse accepts). Strings, booleans, numbers and decimal are kept as they are
        /// by the caller and do not come here.
        /// </summary>
        private static string PlainToString(object value)
        {
            switch (value)
            {
                case Guid guid:
                    return guid.ToString();
                case DateTime dateTime:
                    return dateTime.ToString("o", CultureInfo.InvariantCulture);
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToString("o", CultureInfo.InvariantCulture);
                case TimeSpan timeSpan:
                    return timeSpan.ToString("c", CultureInfo.InvariantCulture);
                case byte[] bytes:
                    return Convert.ToBase64String(bytes);
                case Enum enumValue:
                    return enumValue.ToString();
                // XNode covers both XElement and XDocument, and DisableFormatting writes the
                // markup without added indentation.
                case XNode node:
                    return node.ToString(SaveOptions.DisableFormatting);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reverses PlainToString, and every cast to string needs the writer to give back text for
        /// that type. The last line handles numbers, booleans and chars, so a number read back as a
        /// long 3 becomes the int 3 a field wants. A value out of the target's range throws
        /// OverflowException.
        /// </summary>
        private static object PlainFromFormatted(object formatted, Type type)
        {
            if (type == typeof(string))
                return Convert.ToString(formatted, CultureInfo.InvariantCulture);
            if (type == typeof(Guid))
                return Guid.Parse((string)formatted);
            if (type == typeof(DateTime))
                return DateTime.Parse((string)formatted, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(DateTimeOffset))
                return DateTimeOffset.Parse((string)formatted, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(TimeSpan))
                return TimeSpan.ParseExact((string)formatted, "c", CultureInfo.InvariantCulture);
            if (type == typeof(byte[]))
                return Convert.FromBase64String((string)formatted);
            // Enum.Parse takes either a name list or a numeric string.
            if (type.IsEnum)
                return Enum.Parse(type, Convert.ToString(formatted, CultureInfo.InvariantCulture));
            if (type == typeof(XElement))
                return XElement.Parse((string)formatted);
            if (type == typeof(XDocument))
                return XDocument.Parse((string)formatted);
            return Convert.ChangeType(formatted, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gives type converters the packing context's services.
        /// </summary>
        private sealed class DescriptorContext : ITypeDescriptorContext
        {
            private readonly PackingContext _context;

            public DescriptorContext(PackingContext context)
            {
                _context = context;
            }

            public IContainer Container => null;
            public object Instance => null;
            public PropertyDescriptor PropertyDescriptor => null;
            /// <summary>
            /// Forwards to the packing context, so a converter can find services pushed with Push;
            /// the other members give nothing.
            /// </summary>
            public object GetService(Type serviceType) => _context.GetService(serviceType);
            public bool OnComponentChanging() => false;
            public void OnComponentChanged()
            {
            }
        }

        /// <summary>
        /// One Packer is made per Format call, and _ids maps each object that got an "$id" to that
        /// id.
        /// </summary>
        private sealed class Packer
        {
            private readonly ReflectionFormatter _formatter;
            private readonly PackingContext _context;
            private readonly DescriptorContext _descriptorContext;
            /// <summary>
            /// Keyed by identity, so two distinct objects that compare equal still get separate
            /// ids.
            /// </summary>
            private readonly Dictionary<object, int> _ids = new Dictionary<object, int>(ReferenceComparer.Instance);

            public Packer(ReflectionFormatter formatter, PackingContext context)
            {
                _formatter = formatter;
                _context = context;
                _descriptorContext = new DescriptorContext(context);
            }

            /// <summary>
            /// The top level is declared as object, so a top-level plain value other than a string
            /// or bool is wrapped: 5 becomes {"$type": "System.Int32", "$value": "5"}.
            /// </summary>
            public object Format(object value) => Format(value, typeof(object));

            /// <summary>
            /// A plain value in a field of a wider type (object, an interface) keeps its type: {"$type", "$value"}.
            /// </summary>
            private object Format(object value, Type declaredType)
            {
                if (value == null)
                    return null;
                var type = value.GetType();
                if (IsPlain(type))
                {
                    // Strings, booleans, other primitives and decimal stay as themselves; the
                    // remaining plain types become their string forms.
                    var plain = value is string || value is bool || type.IsPrimitive || value is decimal ? value : PlainToString(value);
                    // A bare plain value carries no type, so it is written bare only when the
                    // reader will ask for exactly that type, or when it is a string or bool. An
                    // int? field holding 5 is wrapped, because a boxed int? reports int, giving
                    // {"$type": "System.Int32", "$value": "5"}, which Read turns back into 5
                    // through its "$value" branch.
                    if (type == declaredType || value is string || value is bool)
                        return plain;
                    // The value is always stored as invariant text, even for numbers, and Read
                    // parses it with the type named beside it.
                    return new Dictionary<string, object> { [TypeKey] = type.FullName, [ValueKey] = plain is string text ? text : Convert.ToString(plain, CultureInfo.InvariantCulture) };
                }
                // Plain values return before this lookup, and objects packed through a converter
                // return before they get an id, so both are written again at every occurrence.
                if (_ids.TryGetValue(value, out var existing))
                    return new Dictionary<string, object> { [RefKey] = existing };

                var converter = StringConverter(_context, type, _descriptorContext);
                if (converter != null)
                    return new Dictionary<string, object> { [TypeKey] = type.FullName, [ValueKey] = converter.ConvertToInvariantString(_descriptorContext, value) };
                if (!IsPackable(type))
                    throw new InvalidOperationException($"Type {type.FullName} cannot be packed; mark the field [NonSerialized].");

                // Ids count up from 1 in visit order and are stored before any member is
                // formatted, so a cycle meets the entry and ends in a "$ref". An object whose
                // field points to itself packs as {"$type": ..., "$id": 1, "field": {"$ref": 1}}.
                var id = _ids.Count + 1;
                _ids[value] = id;
                var formatted = new Dictionary<string, object> { [TypeKey] = type.FullName, [IdKey] = id };
                // Dictionaries are tested first because they are enumerable too. Each entry
                // becomes a two-item list [key, value], so keys that are not strings survive.
                // Without IDictionary<,> both sides are declared object and so carry "$type".
                if (value is IDictionary dictionary)
                {
                    var arguments = ElementTypes(type, typeof(IDictionary<,>)) ?? new[] { typeof(object), typeof(object) };
                    var entries = new List<object>();
                    foreach (DictionaryEntry entry in dictionary)
                        entries.Add(new List<object> { Format(entry.Key, arguments[0]), Format(entry.Value, arguments[1]) });
                    formatted[ItemsKey] = entries;
                }
                else if (value is IEnumerable enumerable && (type.IsArray || HasAdd(type)))
                {
                    var elementType = type.IsArray ? type.GetElementType() : ElementTypes(type, typeof(IEnumerable<>))?[0] ?? typeof(object);
                    formatted[ItemsKey] = enumerable.Cast<object>().Select(item => Format(item, elementType)).ToList();
                }
                else
                {
                    // A field whose type a pushed service can be assigned to is left out, so Read
                    // can fill it from the services pushed then. A field of type object is exempt,
                    // since every service would match it.
                    foreach (var field in Fields(type))
                    {
                        if (_context.IsService(field.FieldType) && field.FieldType != typeof(object))
                            continue;
                        // The field's type is passed as the declared type, and that decides
                        // whether a plain value is written bare.
                        formatted[FieldKey(field, type)] = Format(field.GetValue(value), field.FieldType);
                    }
                }
                return formatted;
            }
        }

        /// <summary>
        /// Looks for the generic interface among the type's interfaces; null means there is none.
        /// When the interface is implemented more than once, the first one GetInterfaces lists is
        /// used.
        /// </summary>
        private static Type[] ElementTypes(Type type, Type genericInterface)
            => type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface)?.GetGenericArguments();

        /// <summary>
        /// Any public one-parameter Add counts, inherited ones included.
        /// </summary>
        private static bool HasAdd(Type type) => type.GetMethods().Any(m => m.Name == "Add" && m.GetParameters().Length == 1);

        /// <summary>
        /// One Unpacker is made per Unformat call. _objects maps "$id" values to created objects,
        /// and _unpacked keeps the created non-array objects in creation order.
        /// </summary>
        private sealed class Unpacker
        {
            private readonly ReflectionFormatter _formatter;
            private readonly PackingContext _context;
            private readonly DescriptorContext _descriptorContext;
            private readonly Dictionary<int, object> _objects = new Dictionary<int, object>();
            private readonly List<object> _unpacked = new List<object>();

            public Unpacker(ReflectionFormatter formatter, PackingContext context)
            {
                _formatter = formatter;
                _context = context;
                _descriptorContext = new DescriptorContext(context);
            }

            public object Unformat(object formatted, Type type)
            {
                // Callbacks wait until the whole graph is read, so every "$ref" has been filled
                // when one runs. An object is created before its members, so an owner's callbacks
                // run before those of the objects it holds. The packing context travels as
                // StreamingContext.Context, where a callback can cast it and call GetService.
                var result = Read(formatted, type);
                var streamingContext = new StreamingContext(StreamingContextStates.Other, _context);
                foreach (var instance in _unpacked)
                {
                    foreach (var method in OnDeserializedMethods(instance.GetType()))
                        method.Invoke(instance, new object[] { streamingContext });
                }
                return result;
            }

            private object Read(object formatted, Type type)
            {
                // Nullable<T> is read as T, matching the packer, which sees a boxed nullable as
                // its underlying type.
                type = Nullable.GetUnderlyingType(type) ?? type;
                if (formatted == null)
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                // Anything but a dictionary is a bare plain value: an object target keeps it as
                // the writer gave it, and any other target converts it.
                if (!(formatted is IDictionary<string, object> members))
                {
                    if (type == typeof(object))
                        return formatted;
                    return PlainFromFormatted(formatted, type);
                }
                // Objects are registered before their members are read, so a "$ref" can point to
                // an object still being built. An id not yet registered throws
                // KeyNotFoundException.
                if (members.TryGetValue(RefKey, out var reference))
                    return _objects[Convert.ToInt32(reference, CultureInfo.InvariantCulture)];

                // The named type must resolve and must fit the requested type. Reading into an
                // Animal field accepts a packed Dog that derives from Animal and refuses any
                // unrelated type.
                var actual = _formatter.ResolveType((string)members[TypeKey], _context)
                             ?? throw new InvalidOperationException("Unknown packed type " + members[TypeKey]);
                if (!type.IsAssignableFrom(actual))
                    throw new InvalidOperationException($"Packed type {actual.FullName} does not fit {type.FullName}.");

                // "$value" marks either a wrapped plain value or a converter string, and the
                // resolved type tells which.
                if (members.TryGetValue(ValueKey, out var text))
                {
                    if (IsPlain(actual))
                        return PlainFromFormatted(text, actual);
                    return StringConverter(_context, actual, _descriptorContext)?.ConvertFromInvariantString(_descriptorContext, (string)text)
                           ?? throw new InvalidOperationException("No string converter for " + actual.FullName);
                }
                if (!IsPackable(actual))
                    throw new InvalidOperationException($"Packed type {actual.FullName} cannot be unpacked.");

                // The id is read before creation so the new object can be registered before its
                // contents are read.
                var id = Convert.ToInt32(members[IdKey], CultureInfo.InvariantCulture);
                // An array is created at its final length and registered before it is filled, so
                // an element referring back to it gets this same array. Arrays are not queued for
                // [OnDeserialized].
                if (actual.IsArray)
                {
                    var items = (IList<object>)members[ItemsKey];
                    var array = Array.CreateInstance(actual.GetElementType(), items.Count);
                    _objects[id] = array;
                    for (var i = 0; i < items.Count; i++)
                        array.SetValue(Read(items[i], actual.GetElementType()), i);
                    return array;
                }

                // A parameterless constructor, public or not, runs when there is one, so
                // initializers apply to fields the text lacks. Otherwise GetUninitializedObject
                // runs no constructor, and such fields stay at their defaults.
                var instance = actual.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(actual, true)
                    : FormatterServices.GetUninitializedObject(actual);
                _objects[id] = instance;
                _unpacked.Add(instance);

                // Entries are set through the indexer, key first, so a repeated key keeps its last
                // value.
                if (instance is IDictionary dictionary && members.ContainsKey(ItemsKey))
                {
                    var arguments = ElementTypes(actual, typeof(IDictionary<,>)) ?? new[] { typeof(object), typeof(object) };
                    foreach (IList<object> entry in (IList<object>)members[ItemsKey])
                        dictionary[Read(entry[0], arguments[0])] = Read(entry[1], arguments[1]);
                }
                else if (members.ContainsKey(ItemsKey))
                {
                    var elementType = ElementTypes(actual, typeof(IEnumerable<>))?[0] ?? typeof(object);
                    // With several one-argument Add methods, the first one GetMethods returns is
                    // used.
                    var add = actual.GetMethods().First(m => m.Name == "Add" && m.GetParameters().Length == 1);
                    foreach (var item in (IList<object>)members[ItemsKey])
                        add.Invoke(instance, new[] { Read(item, elementType) });
                }
                else
                {
                    // Fields are matched by the same FieldKey used when packing. A field missing
                    // from the text gets the latest pushed service its type can take, unless its
                    // type is object; otherwise it keeps its value from creation.
                    foreach (var field in Fields(actual))
                    {
                        if (members.TryGetValue(FieldKey(field, actual), out var member))
                            field.SetValue(instance, Read(member, field.FieldType));
                        else if (field.FieldType != typeof(object) && _context.GetService(field.FieldType) is object service)
                            field.SetValue(instance, service);
                    }
                }
                return instance;
            }

            /// <summary>
            /// InsertRange at index 0 for each base class puts base-class methods first, so a
            /// base's callbacks run before a derived class's. DeclaredOnly at each level also
            /// reaches private base methods.
            /// </summary>
            private static IEnumerable<MethodInfo> OnDeserializedMethods(Type type)
            {
                var methods = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    methods.InsertRange(0, t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.IsDefined(typeof(OnDeserializedAttribute), false)));
                return methods;
            }
        }

        /// <summary>
        /// Equality is by identity and hashing uses RuntimeHelpers.GetHashCode, so both ignore any
        /// overrides of Equals and GetHashCode. The new modifier hides the inherited static
        /// object.Equals(object, object).
        /// </summary>
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
