/*
 * A string-typed value parameter. ValueAsObject and Value share one field, so a value set through
 * either is read by both.
 */
using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	/// <summary>
	/// Represents a <see cref="MaximoParameter"/> of type <see cref="string"/>.
	/// </summary>
	internal class MaximoStringParameter : MaximoValueParameter
	{

		private string stringValue;

		internal MaximoStringParameter(XElement parameterElement) : base(parameterElement)
		{
			this.Type = MaximoParameterType.String;
		}

		#region VALUE

		public override object ValueAsObject
		{
			get
			{
				return stringValue;
			}
			set
			{
				// Null passes through the cast, but a non-string value throws
				// InvalidCastException.
				stringValue = (string)value;
			}
		}

		public string Value
		{
			get
			{
				return stringValue;
			}
			set
			{
				stringValue = value;
			}
		}

		#endregion

	}
}
