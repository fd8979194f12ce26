/*
 * Holds an input's value as either a constant or a template expression that is resolved against a
 * trinket space at run time. The constant is serialized as invariant text plus its type's full
 * name, and ContractValue rebuilds it from both on deserialization. The builder hands out a fresh
 * instance per mode, and WithValue clones before setting a value.
 */
using System;
using System.Runtime.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector.Contracts
{
    /// <summary>The value of an input: a constant, or an expression over the step's variables.</summary>
    [DataContract(Namespace = ContractNamespace.Value)]
    public class RuntimeConfiguration
    {
        [DataMember]
        public RuntimeMode Mode { get; set; }

        /// <summary>The constant value (Mode Constant).</summary>
        public object Value { get; set; }

        /// <summary>
        /// The setter only stores the text. The value is rebuilt in ValueTypeName's setter, so
        /// Order 2 makes the serializer read the type name after the text; in the reverse order
        /// valueText would still be null and the value would come back null.
        /// </summary>
        [DataMember(Name = "Value", Order = 1)]
        private string ValueText { get => ContractValue.ToText(Value); set => valueText = value; }

        [DataMember(Name = "ValueType", Order = 2)]
        private string ValueTypeName { get => Value?.GetType().FullName; set => Value = ContractValue.FromText(valueText, value); }

        private string valueText;

        /// <summary>A template like "{variable}" or "{record.field}" (Mode Mapping or Iterator).</summary>
        [DataMember]
        public string MappingExpression { get; set; }

        /// <summary>
        /// An empty expression counts as unmapped, so the constant is used even in Mapping or
        /// Iterator mode.
        /// </summary>
        public bool IsMapped => (Mode == RuntimeMode.Mapping || Mode == RuntimeMode.Iterator) && !string.IsNullOrEmpty(MappingExpression);

        /// <summary>The value as a trinket: the resolved expression, or the constant.</summary>
        public Trinket GetRuntimeTrinket(ITrinketSpace trinkets)
        {
            // With no trinket space, a mapped configuration falls back to its constant.
            if (IsMapped && trinkets != null)
            {
                var dictionary = TrinketDictionaryOf(trinkets);
                // The asynchronous template resolution runs on a thread-pool task, and this call
                // blocks until it finishes.
                return System.Threading.Tasks.Task.Run(async () => await TemplateString.Parse(MappingExpression).ResolveToTrinket(dictionary)).GetAwaiter().GetResult();
            }

            return Value == null ? null : SimpleTrinket.ConvertToTrinket(Value);
        }

        /// <summary>The value as text: the resolved expression, or the constant.</summary>
        public string GetRuntimeValue(ITrinketSpace trinkets)
        {
            var trinket = GetRuntimeTrinket(trinkets);
            return trinket == null ? null : (trinket as SimpleTrinket)?.ToString() ?? trinket.ToString();
        }

        public RuntimeConfiguration Clone()
        {
            // The copy is shallow: a reference-type Value is shared between the clone and the
            // original.
            return (RuntimeConfiguration)MemberwiseClone();
        }

        private static TrinketDictionary TrinketDictionaryOf(ITrinketSpace trinkets)
        {
            // A space that already is a TrinketDictionary is used as is; any other space is
            // converted, blocking on the asynchronous creation.
            return trinkets as TrinketDictionary ?? System.Threading.Tasks.Task.Run(async () => await TrinketDictionary.Create(trinkets)).GetAwaiter().GetResult();
        }
    }

    /// <summary>Ready-made runtime configurations.</summary>
    public static class RuntimeConfigurationBuilder
    {
        /// <summary>
        /// Each access builds a new instance, so a caller may change it without affecting others.
        /// </summary>
        public static RuntimeConfiguration Constant => new RuntimeConfiguration { Mode = RuntimeMode.Constant };

        public static RuntimeConfiguration Unassigned => new RuntimeConfiguration { Mode = RuntimeMode.Unassigned };

        public static RuntimeConfiguration CustomRecordMapping => new RuntimeConfiguration { Mode = RuntimeMode.CustomRecord };

        public static RuntimeConfiguration WithValue(RuntimeConfiguration configuration, object value)
        {
            // The clone keeps the Mode and MappingExpression of the given configuration and leaves
            // that configuration unchanged.
            var result = configuration.Clone();
            result.Value = value;
            return result;
        }
    }
}

namespace ElbeRix.Flow.ApiConnector.Contracts
{
    /// <summary>Stores simple values of the contracts as invariant text with their type name.</summary>
    internal static class ContractValue
    {
        public static string ToText(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case DateTime date:
                    // The round-trip "o" format keeps the DateTime's kind and full precision.
                    return date.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
                default:
                    // The invariant culture makes 1.5 always become "1.5", whatever the machine's
                    // culture.
                    return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public static object FromText(string text, string typeName)
        {
            if (text == null || string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            // An unresolvable type name gives null instead of throwing, so the text comes back as
            // a plain string.
            var type = Type.GetType(typeName, false);
            return type == null || type == typeof(string) ? text : AssemblyApi.DLLConverter.ConvertSimple(type, text);
        }
    }
}
