/*
 * A string-typed query parameter. The operator handling comes from the base type, and
 * ValueAsObject and Value read and write one shared field.
 */
using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	/// <summary>
	/// Represents a <see cref="MaximoParameter"/> of type <see cref="string"/>.
	/// </summary>
	internal class MaximoStringQueryParameter : MaximoValueQueryParameter
	{

		private string stringValue;

		internal MaximoStringQueryParameter(XElement parameterElement) : base(parameterElement)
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
				// Null is allowed, but any non-string value throws InvalidCastException here.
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
