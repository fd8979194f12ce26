/*
 * Converts a connector's typed settings to and from the flat string dictionary stored for an
 * instance, and describes each setting for editing. GetSettings reflects the public, readable,
 * writable, non-indexed properties that carry UserConfigurableAttribute and orders them by Order.
 * FromDictionary, ToDictionary and GetConfigurationKeys all walk that list, so a property is read
 * back under the same key it was written under. FromText and ToText carry the values: sub sections
 * as data-contract XML, strings unchanged, booleans also as YES/NO, enums by name, and other types
 * through TypeDescriptor with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// Base of the typed settings of a connector. The [UserConfigurable] properties are read from and
    /// written to the flat key/value configuration the server stores for a connector instance; a
    /// property whose type is a ConnectorConfigurationSubSection is stored as that section's XML.
    /// </summary>
    public abstract class ConnectorConfiguration
    {
        public virtual bool RequiresAuthentication => false;

        /// <summary>
        /// Starts from new T(), so a setting that is missing, or whose text converts to null, keeps
        /// the default the type itself sets; a null dictionary returns only defaults.
        /// </summary>
        public static T FromDictionary<T>(IReadOnlyDictionary<string, string> configuration) where T : ConnectorConfiguration, new()
        {
            var result = new T();
            if (configuration == null)
            {
                return result;
            }

            foreach (var setting in GetSettings(typeof(T)))
            {
                // A key found neither exactly nor ignoring case, or stored with a null value, is
                // skipped.
                if (!TryGetValue(configuration, setting.Key, out var text) || text == null)
                {
                    continue;
                }

                // An empty value keeps the default of a non-string setting.
                var value = FromText(setting.Property.PropertyType, text);
                if (value != null)
                {
                    // Bad text is not caught here: for example "abc" for an int setting throws
                    // from the converter, so the whole read fails.
                    setting.Property.SetValue(result, value);
                }
            }

            return result;
        }

        /// <summary>
        /// Properties holding null get no entry, so reading the result back leaves those settings
        /// at their defaults.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            var result = new Dictionary<string, string>();
            foreach (var setting in GetSettings(GetType()))
            {
                var value = setting.Property.GetValue(this);
                if (value != null)
                {
                    result[setting.Key] = ToText(value);
                }
            }

            return result;
        }

        public static IEnumerable<ConnectorConfigurationKey> GetConfigurationKeys<T>() where T : ConnectorConfiguration
        {
            return GetSettings(typeof(T)).Select(setting => setting.ToKey()).ToList();
        }

        /// <summary>
        /// The exact lookup uses the dictionary's own comparer; only on a miss does a linear scan
        /// take the first key equal ignoring case, in the dictionary's enumeration order.
        /// </summary>
        private static bool TryGetValue(IReadOnlyDictionary<string, string> configuration, string key, out string value)
        {
            if (configuration.TryGetValue(key, out value))
            {
                return true;
            }

            // Stored keys may differ in case from the declared ones.
            foreach (var pair in configuration)
            {
                if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    value = pair.Value;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The order of checks matters: a string setting returns before the blank check, so ""
        /// stays "" for strings, while blank text for any other type gives null and keeps the
        /// default.
        /// </summary>
        private static object FromText(Type type, string text)
        {
            if (typeof(ConnectorConfigurationSubSection).IsAssignableFrom(type))
            {
                return string.IsNullOrWhiteSpace(text) ? null : ConnectorConfigurationSubSection.FromXml(type, text);
            }

            if (type == typeof(string))
            {
                return text;
            }

            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            // A nullable type converts as its underlying type, so for an int? setting "5" becomes
            // 5.
            var targetType = Nullable.GetUnderlyingType(type) ?? type;
            if (targetType == typeof(bool))
            {
                if (bool.TryParse(text, out var flag))
                {
                    return flag;
                }

                // Text that bool.TryParse rejects is compared, trimmed and ignoring case, to
                // "YES": "yes" gives true, while "1" or "NO" give false.
                return ConnectorConfigurationKey.YesNoEnumerationKeyToBool(text);
            }

            if (targetType.IsEnum)
            {
                // Names match ignoring case, so "high" sets a member named High; an unknown name
                // throws.
                return Enum.Parse(targetType, text, true);
            }

            // With the invariant culture and trimmed text, " 1.5" reads as 1.5 for a double on a
            // machine of any culture.
            return TypeDescriptor.GetConverter(targetType).ConvertFromString(null, CultureInfo.InvariantCulture, text.Trim());
        }

        private static string ToText(object value)
        {
            if (value is ConnectorConfigurationSubSection section)
            {
                return section.ToXml();
            }

            if (value is string text)
            {
                return text;
            }

            // The counterpart of FromText: a bool is written "True" or "False", which
            // bool.TryParse reads back, and an enum is written as its name.
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToString(null, CultureInfo.InvariantCulture, value);
        }

        private static IEnumerable<Setting> GetSettings(Type type)
        {
            // OrderBy is stable, so settings with equal Order keep the order in which
            // GetProperties returns them.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                       .Select(p => new { Property = p, Attribute = p.GetCustomAttribute<UserConfigurableAttribute>(true) })
                       .Where(p => p.Attribute != null && p.Property.CanRead && p.Property.CanWrite && p.Property.GetIndexParameters().Length == 0)
                       .OrderBy(p => p.Attribute.Order)
                       .Select(p => new Setting(p.Property, p.Attribute))
                       .ToList();
        }

        private sealed class Setting
        {
            public Setting(PropertyInfo property, UserConfigurableAttribute attribute)
            {
                Property = property;
                Attribute = attribute;
                // A null or empty attribute key falls back to the property name, which TryGetValue
                // then also matches ignoring case.
                Key = string.IsNullOrEmpty(attribute.Key) ? property.Name : attribute.Key;
            }

            public PropertyInfo Property { get; }

            public UserConfigurableAttribute Attribute { get; }

            public string Key { get; }

            public ConnectorConfigurationKey ToKey()
            {
                // The display name comes from the attribute first, then from a
                // DisplayNameAttribute, then from the property name.
                var displayName = Attribute.DisplayName
                                  ?? Property.GetCustomAttribute<DisplayNameAttribute>(true)?.DisplayName
                                  ?? Property.Name;
                var allowedValues = Property.GetCustomAttributes<AllowedValueAttribute>(true).ToList();
                var propertyType = Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType;
                var dataType = Property.GetCustomAttribute<ConfigurationDataTypeAttribute>(true)?.DataType;

                Dictionary<string, string> values = null;
                if (allowedValues.Any())
                {
                    // Allowed values that share a Value collapse to one entry with the first one's
                    // display text, so ToDictionary does not throw on a duplicate key.
                    values = allowedValues.GroupBy(v => v.Value).ToDictionary(g => g.Key, g => g.First().DisplayText);
                }
                else if (propertyType.IsEnum)
                {
                    // Enum names map to themselves, and the stored value is the name, which
                    // FromText parses.
                    values = Enum.GetNames(propertyType).ToDictionary(n => n, n => n);
                }

                // An explicit ConfigurationDataTypeAttribute decides the type only when there are
                // no values; with values, the selection constructor below sets SELECTION.
                if (dataType == null)
                {
                    if (values != null)
                    {
                        dataType = ConnectorConfigurationKey.DataType.SELECTION;
                    }
                    else if (propertyType == typeof(bool))
                    {
                        dataType = ConnectorConfigurationKey.DataType.BOOLEAN;
                    }
                    else if (typeof(ConnectorConfigurationSubSection).IsAssignableFrom(propertyType))
                    {
                        dataType = ConnectorConfigurationKey.DataType.Subsection;
                    }
                    else
                    {
                        dataType = ConnectorConfigurationKey.DataType.STRING;
                    }
                }

                // Optional is the inverse of Required: a setting not marked required is listed as
                // optional.
                var key = values != null
                    ? new ConnectorConfigurationKey(Key, displayName, values, !Attribute.Required)
                    : new ConnectorConfigurationKey(Key, displayName, dataType.Value, !Attribute.Required);
                key.Order = Attribute.Order;
                return key;
            }
        }
    }

    /// <summary>The settings of a connector that has none.</summary>
    public class EmptyConnectorConfiguration : ConnectorConfiguration
    {
    }

    public static class ConnectorConfigurationExtensions
    {
        /// <summary>The typed settings read from a stored configuration (see ConnectorConfiguration.FromDictionary).</summary>
        public static T FromDictionary<T>(this IReadOnlyDictionary<string, string> configuration) where T : ConnectorConfiguration, new()
        {
            return ConnectorConfiguration.FromDictionary<T>(configuration);
        }
    }

    /// <summary>
    /// A group of settings stored under one configuration key as XML.
    /// </summary>
    public abstract class ConnectorConfigurationSubSection
    {
        public static T FromXml<T>(string xml) where T : ConnectorConfigurationSubSection
        {
            return (T)FromXml(typeof(T), xml);
        }

        /// <summary>
        /// Blank XML gives null, which FromText treats as "keep the default".
        /// </summary>
        public static ConnectorConfigurationSubSection FromXml(Type type, string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }

            // The data-contract serializer, unlike XmlSerializer, stores the dictionaries some sub-sections hold.
            using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml)))
            {
                // The serializer is built for the requested type, so the XML must have been
                // written for that same contract (see ToXml, which uses the runtime type).
                return (ConnectorConfigurationSubSection)new System.Runtime.Serialization.DataContractSerializer(type).ReadObject(reader);
            }
        }

        public string ToXml()
        {
            // The text is read only after the writer is disposed, so the XML it buffered has been
            // flushed into it.
            var text = new System.IO.StringWriter(CultureInfo.InvariantCulture);
            using (var writer = System.Xml.XmlWriter.Create(text))
            {
                new System.Runtime.Serialization.DataContractSerializer(GetType()).WriteObject(writer, this);
            }
            return text.ToString();
        }
    }
}
