using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    /// Maximo datetime parameter class derived from <see cref="MaximoValueParameter"/>
    /// </summary>
    internal class MaximoDateTimeParameter : MaximoValueParameter
    {
        /// <summary>
        /// Held as DateTime so the string form always carries the local offset.
        /// </summary>
        private DateTime datetimeValue;

        //Constructor
        internal MaximoDateTimeParameter(XElement parameterElement) : base(parameterElement)
        {
            Type = MaximoParameterType.DateTime;
        }

        /// <summary>
        /// Value property returning the datetime value as a string
        /// </summary>
        public override object ValueAsObject
        {
            // Written as ISO 8601 with seven fractional digits and the offset, e.g.
            // 2024-01-05T09:30:00.0000000+01:00; the escaped colon is output as-is.
            get { return datetimeValue.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz"); }
            // Accepts only a boxed DateTime, so a date string assigned here throws.
            set { datetimeValue = (DateTime)value; }
        }

        /// <summary>
        /// DateTime value typed property
        /// </summary>
        public DateTime Value
        {
            get { return datetimeValue; }
            set { datetimeValue = value; }
        }
    }
}
