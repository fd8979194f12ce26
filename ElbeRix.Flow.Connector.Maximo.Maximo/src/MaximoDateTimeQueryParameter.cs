/*
 * Holds a DateTime query value and gives the envelope writer a string with seven fractional-second
 * digits and a UTC offset.
 */
using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    class MaximoDateTimeQueryParameter : MaximoValueQueryParameter
    {
        private DateTime datetimeValue;

        internal MaximoDateTimeQueryParameter(XElement parameterElement)
            : base(parameterElement)
        {
            Type = MaximoParameterType.DateTime;
        }

        public override object ValueAsObject
        {
            // Escaped colons stay literal under any culture's time separator.
            get { return datetimeValue.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"); }
            // Only a boxed DateTime is accepted; other types throw InvalidCastException.
            set { datetimeValue = (DateTime)value; }
        }

        public DateTime Value { get => datetimeValue; set => datetimeValue = value; }
    }
}
