/*
 * Turns the inputs of an operation into .NET argument values. GetRuntimeObject picks a path by the
 * runtime mode of the input. Constant and configuration values go through ConvertValue, and mapped
 * values are evaluated against the trinkets and passed to DLLConverter.ConvertFromTrinket. Custom
 * records go to BuildRecord, which calls GetRuntimeObject again for each member input, so nested
 * records are built depth first. Default is the shared fallback, and it throws for a mandatory
 * input that has neither a value nor a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    /// <summary>Computes the .NET argument values of a method call from the inputs of an operation.</summary>
    public static class AssemblyCaller
    {
        /// <summary>
        /// The value of an input as an object of the given type: a constant, a mapped expression over
        /// the trinkets, a record built from its member inputs, or the referenced configuration value.
        /// </summary>
        public static object GetRuntimeObject(InputParameterDescription input, Type type, TrinketDictionary trinkets, object configurationOrNull)
        {
            // With no type given, the input's own .NET type is used, and text when that is unset
            // too.
            type = type ?? input.DotNetType ?? typeof(string);
            // A missing runtime configuration is replaced by a new one so the switch below still
            // has a mode to read.
            var runtimeValue = input.RuntimeValue ?? new RuntimeConfiguration();
            switch (runtimeValue.Mode)
            {
                case RuntimeMode.Constant:
                    return ConvertValue(type, runtimeValue.Value);

                case RuntimeMode.Mapping:
                case RuntimeMode.Iterator:
                case RuntimeMode.NodeSingleTableParameter:
                    // A mapping mode with a blank expression has nothing to evaluate, so the
                    // input's default value is used, or an error is raised if the input is
                    // mandatory.
                    if (string.IsNullOrWhiteSpace(runtimeValue.MappingExpression))
                    {
                        return Default(input, type);
                    }

                    // The expression is evaluated against the trinkets, and the resulting trinket
                    // is converted to the target type.
                    return DLLConverter.ConvertFromTrinket(type, runtimeValue.GetRuntimeTrinket(trinkets));

                case RuntimeMode.ConnectorConfigReference:
                    // The input's configuration path is read from the configuration object, or its
                    // identifier when no path is set; with no configuration the value is null and
                    // becomes the type's zero value or null.
                    return ConvertValue(type, ReadConfigurationValue(configurationOrNull, input.ConfigurationMapping, input.Identifier));

                case RuntimeMode.CustomRecord:
                    return BuildRecord(input, type, trinkets, configurationOrNull);

                case RuntimeMode.Ignore:
                    // An ignored input gets the zero value of a value type (0 for int) or null for
                    // a reference type.
                    return type.IsValueType ? Activator.CreateInstance(type) : null;

                default:
                    return Default(input, type);
            }
        }

        private static object Default(InputParameterDescription input, Type type)
        {
            // An optional input without a default falls through with null, which ConvertValue
            // turns into the zero value or null.
            if (input.IsMandatory && input.DefaultValue == null)
            {
                throw new ArgumentException("No value is given for the parameter " + input.DisplayName + ".");
            }

            return ConvertValue(type, input.DefaultValue);
        }

        private static object ConvertValue(Type type, object value)
        {
            // Null becomes the zero value for value types (false for bool, 0 for int) and null
            // otherwise.
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            // A value that already has the target type is returned unchanged.
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            // Simple targets are parsed or converted directly, for example the text "42" to int.
            if (DLLConverter.IsSimpleType(type))
            {
                return DLLConverter.ConvertSimple(type, value);
            }

            // Any other target is reached through a trinket: the value is wrapped as a simple
            // trinket and converted back into the target type.
            return DLLConverter.ConvertFromTrinket(type, SimpleTrinket.ConvertToTrinket(value));
        }

        /// <summary>Builds an object (or a one-element collection) from the member inputs of a record input.</summary>
        private static object BuildRecord(InputParameterDescription input, Type type, TrinketDictionary trinkets, object configurationOrNull)
        {
            // For a collection type such as List<Address>, one Address is built and wrapped in a
            // one-element list at the end.
            var elementType = DLLConverter.GetElementTypeOrNull(type);
            var recordType = elementType ?? type;
            // Simple types cannot be filled member by member, and abstract or interface types
            // cannot be instantiated, so the default path is taken instead.
            if (DLLConverter.IsSimpleType(recordType) || recordType.IsAbstract || recordType.IsInterface)
            {
                return Default(input, type);
            }

            // Needs a public parameterless constructor; members with no usable input keep the
            // values it sets.
            var record = Activator.CreateInstance(recordType);
            foreach (var member in DLLConverter.GetDataMembers(recordType))
            {
                var memberInput = input.InputParameterDescriptions.GetByIdentifier(member.Name);
                // Because && binds tighter than ||, the missing-default check applies only to
                // members whose mode is NotSet; members with no matching input or no runtime
                // configuration are skipped outright.
                if (memberInput == null || memberInput.RuntimeValue == null || memberInput.RuntimeValue.Mode == RuntimeMode.NotSet && memberInput.DefaultValue == null)
                {
                    continue;
                }

                // Read-only properties are skipped; each value is computed by a recursive call
                // with the member's own type.
                if (member is PropertyInfo property && property.CanWrite)
                {
                    property.SetValue(record, GetRuntimeObject(memberInput, property.PropertyType, trinkets, configurationOrNull));
                }
                else if (member is FieldInfo field)
                {
                    field.SetValue(record, GetRuntimeObject(memberInput, field.FieldType, trinkets, configurationOrNull));
                }
            }

            // Example: for Address[], the single record becomes an array of length 1.
            return elementType == null ? record : DLLConverter.ToCollection(type, elementType, new List<object> { record });
        }

        /// <summary>Reads a property path such as "AppConfig.DefaultSessionConfiguration.SessionName" (or the identifier) from the configuration.</summary>
        private static object ReadConfigurationValue(object configuration, string path, string identifier)
        {
            // With no configuration object there is nothing to read, so the value is null.
            if (configuration == null)
            {
                return null;
            }

            object current = configuration;
            // Each dot-separated name is looked up first as a property and then as a field, public
            // or not, on the runtime type of the current object; for the path "A.B" this reads
            // configuration.A and then the B of that value.
            foreach (var name in (string.IsNullOrEmpty(path) ? identifier : path).Split('.'))
            {
                // A null step ends the walk. So does a name that matches neither a property nor a
                // field, because it sets current to null.
                if (current == null)
                {
                    return null;
                }

                var type = current.GetType();
                var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                current = property != null ? property.GetValue(current) : type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(current);
            }

            return current;
        }
    }
}
