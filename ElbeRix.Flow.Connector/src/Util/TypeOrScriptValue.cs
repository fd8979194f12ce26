using System;
using System.Globalization;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Util
{
    /// <summary>
    /// A step setting given either as a constant of some .NET type or as a FlowScript text. Both are kept: setting the
    /// constant and then the script leaves a script value that still carries the constant (used for a test run).
    /// </summary>
    [Serializable]
    public class TypeOrScriptValue
    {
        public bool IsScriptValue { get; set; }

        public string Script { get; set; }

        public object Value { get; set; }

        [XmlIgnore]
        public bool IsNull => IsScriptValue ? string.IsNullOrEmpty(Script) : Value == null;

        public void Set(object value, bool isScript)
        {
            IsScriptValue = isScript;
            if (isScript)
            {
                Script = value?.ToString();
            }
            else
            {
                Value = value;
            }
        }

        public string GetScriptValue() => Script;

        public object GetObjectValue() => Value;

        /// <summary>The script text of a script value, else the constant.</summary>
        public object GetValue() => IsScriptValue ? Script : Value;

        public string GetDisplayValue() => IsScriptValue ? Script : Convert.ToString(Value, CultureInfo.InvariantCulture);

        public override string ToString() => GetDisplayValue() ?? string.Empty;
    }
}
