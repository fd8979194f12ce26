using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	/// <summary>
	/// Abstract class that represents a <see cref="MaximoParameter"/> that can take a value.
	/// </summary>
	public abstract class MaximoValueParameter : MaximoParameter
	{

		internal MaximoValueParameter(XElement parameterElement)
		{
			ParameterElement = parameterElement;
			// The schema element must have a name attribute, or construction throws.
			Name = parameterElement.Attribute("name").Value;
		}

		public abstract object ValueAsObject { get; set; }

		#region VALUE

		/// <summary>
		/// Indicates whether the value of this parameter has been modified.
		/// </summary>
		public bool Changed { get; internal set; }

		#endregion

	}

}
