using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace ElbeRix.Framework.Serialization.Reflection
{
    /// <summary>
    /// Resolves type names among the loaded assemblies.
    /// </summary>
    public class ReflectionTypeResolver : IUnpackingTypeResolver
    {
        public static ReflectionTypeResolver Instance { get; } = new ReflectionTypeResolver();

        public Type ResolveType(string typeName)
        {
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
    /// Formats objects by their public read/write properties and public fields. Objects become dictionaries
    /// that carry their type name under "$type"; a type name is honoured when unformatting only when the type
    /// comes from one of the given assemblies.
    /// </summary>
    public class ReflectionFormatter : Formatter
    {
        public const string TypeKey = "$type";
        private readonly HashSet<Assembly> _assemblies;

        public ReflectionFormatter(params Assembly[] assemblies)
        {
            _assemblies = new HashSet<Assembly>(assemblies ?? new Assembly[0]);
        }

        public override object Format(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case string _:
                case bool _:
                    return value;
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
                case IDictionary dictionary:
                    var formattedDictionary = new Dictionary<string, object>();
                    foreach (DictionaryEntry entry in dictionary)
                        formattedDictionary[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = Format(entry.Value);
                    return formattedDictionary;
                case IEnumerable enumerable:
                    return enumerable.Cast<object>().Select(Format).ToList();
            }
            var type = value.GetType();
            if (type.IsPrimitive || value is decimal)
                return value;
            var formatted = new Dictionary<string, object> { [TypeKey] = type.FullName };
            foreach (var property in Properties(type))
                formatted[property.Name] = Format(property.GetValue(value));
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                formatted[field.Name] = Format(field.GetValue(value));
            return formatted;
        }

        public override object Unformat(object formatted, Type type, IUnpackingTypeResolver typeResolver)
        {
            if (formatted == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(object) && !(formatted is IDictionary<string, object> withType && withType.ContainsKey(TypeKey)))
                return formatted;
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
            if (type.IsEnum)
                return Enum.Parse(type, Convert.ToString(formatted, CultureInfo.InvariantCulture));
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(formatted, type, CultureInfo.InvariantCulture);

            if (formatted is IDictionary<string, object> members)
            {
                if (typeof(IDictionary).IsAssignableFrom(type) && !members.ContainsKey(TypeKey))
                    return UnformatDictionary(members, type, typeResolver);
                if (members.TryGetValue(TypeKey, out var typeName))
                {
                    var named = typeResolver.ResolveType((string)typeName);
                    if (named != null && _assemblies.Contains(named.Assembly) && type.IsAssignableFrom(named))
                        type = named;
                }
                var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : FormatterServices.GetUninitializedObject(type);
                foreach (var property in Properties(type))
                {
                    if (members.TryGetValue(property.Name, out var member))
                        property.SetValue(instance, Unformat(member, property.PropertyType, typeResolver));
                }
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (members.TryGetValue(field.Name, out var member))
                        field.SetValue(instance, Unformat(member, field.FieldType, typeResolver));
                }
                return instance;
            }

            if (formatted is IEnumerable items && !(formatted is string))
            {
                var elementType = type.IsArray ? type.GetElementType()
                    : type.GetInterfaces().Concat(new[] { type }).Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                        .Select(i => i.GetGenericArguments()[0]).FirstOrDefault() ?? typeof(object);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (var item in items)
                    list.Add(Unformat(item, elementType, typeResolver));
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                if (type.IsAssignableFrom(list.GetType()))
                    return list;
                var collection = Activator.CreateInstance(type);
                var add = type.GetMethod("Add", new[] { elementType });
                foreach (var item in list)
                    add.Invoke(collection, new[] { item });
                return collection;
            }
            throw new InvalidOperationException($"Cannot unformat {formatted.GetType().Name} as {type.FullName}.");
        }

        private object UnformatDictionary(IDictionary<string, object> members, Type type, IUnpackingTypeResolver typeResolver)
        {
            var arguments = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(string), typeof(object) };
            var concrete = type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(arguments) : type;
            var dictionary = (IDictionary)Activator.CreateInstance(concrete);
            foreach (var member in members)
                dictionary[Unformat(member.Key, arguments[0], typeResolver)] = Unformat(member.Value, arguments[1], typeResolver);
            return dictionary;
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
            => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null);
    }
}
