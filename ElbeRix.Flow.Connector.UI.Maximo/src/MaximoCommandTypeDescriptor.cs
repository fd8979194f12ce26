/*
 * Lets TypeDescriptor-based tools show a MaximoCommand's parameters as editable string properties
 * in an "Input" category. Members other than the property ones fall back to TypeDescriptor's
 * default description of this wrapper. GetProperties builds one nested descriptor per parameter,
 * and each descriptor reads and writes its parameter's Value directly, ignoring the component it
 * is given.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ElbeRix.Flow.Connector.Maximo;
using System.Reflection;

namespace ElbeRix.Flow.Connector.UI.Maximo
{
    internal class MaximoCommandTypeDescriptor : ICustomTypeDescriptor
    {
        private readonly MaximoCommand command;

        public MaximoCommandTypeDescriptor(MaximoCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            this.command = command;
        }

        public AttributeCollection GetAttributes()
        {
            // Passing true skips the custom descriptor. TypeDescriptor then describes this class
            // by reflection instead of calling back into these methods without end.
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true); ;
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored: every parameter is returned in Parameters order,
            // and new descriptors are built on each call.
            var properties = this.command.Parameters.Select(p => new ParameterPropertyDescriptor(p)).ToArray();
            return new PropertyDescriptorCollection(properties);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return this.GetProperties(new Attribute[] { });
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The command is reported as the owner of every descriptor, though the descriptors
            // never read the component argument.
            return this.command;
        }

        private class ParameterPropertyDescriptor : PropertyDescriptor
        {
            private readonly MaximoCommand.Parameter parameter;

            public ParameterPropertyDescriptor(MaximoCommand.Parameter parameter)
                : base(parameter.Name, null)
            {
                this.parameter = parameter;
            }

            public override string Category
            {
                get
                {
                    return "Input";
                }
            }

            public override Type PropertyType
            {
                get
                {
                    return typeof(string);
                }
            }

            public override void SetValue(object component, object value)
            {
                // A non-string value makes the cast throw InvalidCastException, while null is
                // stored as is.
                this.parameter.Value = (string)value;
            }

            public override object GetValue(object component)
            {
                return this.parameter.Value;
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type ComponentType
            {
                get { return null; }
            }

            /// <summary>
            /// Values cannot be reset, and ShouldSerializeValue returns false, so no value counts
            /// as changed from a default.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
