using System;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// Marks a property of a ConnectorConfiguration as a setting of the connector instance. The key
    /// defaults to the property name; for a sub section the key is the section type as
    /// "Namespace.Type, Assembly".
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UserConfigurableAttribute : Attribute
    {
        public UserConfigurableAttribute()
        {
        }

        /// <param name="key">The key, or the sub section type (a Type) whose "Namespace.Type, Assembly" name is the key.</param>
        public UserConfigurableAttribute(object key, int order = 0, string displayText = null, bool required = false)
        {
            Key = key is Type subSectionType ? subSectionType.FullName + ", " + subSectionType.Assembly.GetName().Name : key as string;
            Order = order;
            DisplayName = displayText;
            Required = required;
        }

        public UserConfigurableAttribute(int parameterOrder)
        {
            Order = parameterOrder;
        }

        public UserConfigurableAttribute(int index, bool isSecret = false)
        {
            Order = index;
            IsSecret = isSecret;
        }

        public string Key { get; set; }

        public int Order { get; set; }

        /// <summary>Same as Order.</summary>
        public int Priority { get => Order; set => Order = value; }

        public string DisplayName { get; set; }

        /// <summary>Same as DisplayName.</summary>
        public string UserInterface { get => DisplayName; set => DisplayName = value; }

        public bool Required { get; set; }

        public bool IsSecret { get; set; }
    }

    /// <summary>
    /// Sets the data type a setting is edited and stored as (the default is a string).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigurationDataTypeAttribute : Attribute
    {
        public ConfigurationDataTypeAttribute(ConnectorConfigurationKey.DataType dataType)
        {
            DataType = dataType;
        }

        public ConnectorConfigurationKey.DataType DataType { get; }
    }

    /// <summary>
    /// One value a setting may take (with its display text); several make the setting a selection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class AllowedValueAttribute : Attribute
    {
        public AllowedValueAttribute(string value, string displayText = null)
        {
            Value = value;
            DisplayText = displayText ?? value;
        }

        public string Value { get; }

        public string DisplayText { get; }
    }

    /// <summary>The editor control the Studio uses for a setting or parameter.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Class)]
    public class CustomEditorAttribute : Attribute
    {
        public CustomEditorAttribute(Type editorType, string key = null, string displayName = null)
        {
            EditorType = editorType;
            Key = key;
            DisplayName = displayName;
        }

        public Type EditorType { get; }

        public string Key { get; set; }

        public string DisplayName { get; set; }
    }
}
