using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// One setting of a connector instance, as the administration lists and edits it.
    /// </summary>
    public class ConnectorConfigurationKey
    {
        public enum DataType
        {
            STRING,
            SELECTION,
            BOOLEAN,
            Integer,
            Password,
            PasswordText,
            Secret,
            Credentials,
            Content,
            TextArea,
            Object,
            RuleSet,
            JSON,
            Dictionary,
            Group,
            Section,
            Subsection,
            SubSectionSelectable,
            mappingField,
        }

        /// <summary>The stored keys of a yes/no setting and their display texts.</summary>
        public static readonly Dictionary<string, string> YesNoEnumeration = new Dictionary<string, string>
        {
            { "YES", "Yes" },
            { "NO", "No" },
        };

        public static bool YesNoEnumerationKeyToBool(string key)
        {
            return string.Equals(key?.Trim(), "YES", StringComparison.OrdinalIgnoreCase);
        }

        public ConnectorConfigurationKey(string key, string description, bool default_value = false)
            : this(key, description, DataType.STRING, default_value)
        {
        }

        public ConnectorConfigurationKey(string key, string description, DataType type, bool default_value = false)
        {
            Key = key;
            Description = description;
            Type = type;
            Optional = default_value;
        }

        public ConnectorConfigurationKey(string key, string description, Dictionary<string, string> enumerationValues, bool default_value = false)
            : this(key, description, DataType.SELECTION, default_value)
        {
            EnumerationValues = enumerationValues;
        }

        public string Key { get; }

        /// <summary>The text shown for the setting.</summary>
        public string Description { get; }

        public DataType Type { get; }

        /// <summary>True when the setting has a default and may be left empty.</summary>
        public bool Optional { get; }

        /// <summary>Stored value to display text, for a selection.</summary>
        public Dictionary<string, string> EnumerationValues { get; }

        public int Order { get; set; }

        public override string ToString() => Key;
    }
}
