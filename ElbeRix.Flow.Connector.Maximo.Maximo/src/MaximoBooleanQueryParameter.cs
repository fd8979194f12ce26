/*
 * Holds a boolean value for a query subparameter, reported as MaximoParameterType.Boolean;
 * ValueAsObject and Value read and write the same field.
 */
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    internal class MaximoBooleanQueryParameter : MaximoValueQueryParameter
    {
        private bool boolValue;

        //Constructor
        internal MaximoBooleanQueryParameter(XElement parameterElement) : base(parameterElement)
        {
            Type = MaximoParameterType.Boolean;
        }

        /// <summary>
        /// Value property returning the boolean value
        /// </summary>
        public override object ValueAsObject
        {
            get { return boolValue; }
            // The setter casts directly, so a value that is not a boxed bool throws
            // InvalidCastException.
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
