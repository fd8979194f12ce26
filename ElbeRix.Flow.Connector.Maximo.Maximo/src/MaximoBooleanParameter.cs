using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    /// Maximo boolean parameter class derived from <see cref="MaximoValueParameter"/>
    /// </summary>
    public class MaximoBooleanParameter : MaximoValueParameter
    {
        /// <summary>
        /// Defaults to false until a value is assigned.
        /// </summary>
        private bool boolValue;

        //Constructor
        internal MaximoBooleanParameter(XElement parameterElement) : base(parameterElement)
        {
            Type = MaximoParameterType.Boolean;
        }

        /// <summary>
        /// Value property returning the boolean value
        /// </summary>
        public override object ValueAsObject
        {
            get { return boolValue; }
            // Throws InvalidCastException for anything but a boxed bool, including strings such as
            // "true".
            set { boolValue = (bool)value; }
        }

        /// <summary>
        /// Boolean value typed property
        /// </summary>
        public bool Value
        {
            get { return boolValue; }
            set { boolValue = value; }
        }
    }
}
