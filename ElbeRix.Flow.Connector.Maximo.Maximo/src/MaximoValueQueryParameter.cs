using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	/// <summary>
	/// Represents a <see cref="MaximoParameter"/> that can take a value, and can
	/// be used in a query.
	/// </summary>
	internal abstract class MaximoValueQueryParameter : MaximoValueParameter
	{

		internal MaximoValueQueryParameter(XElement parameterElement) : base(parameterElement)
		{
			SetOperatorValues();
		}

		/// <summary>
		/// Operator.Default has no entry, so reading OperatorValue with the default operator throws
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<MaximoParameterOperator, string> OperatorValues { get; set; }

		private void SetOperatorValues()
		{
			OperatorValues = new Dictionary<MaximoParameterOperator, string>();
			OperatorValues.Add(MaximoParameterOperator.Equals, "=");
			OperatorValues.Add(MaximoParameterOperator.NotEquals, "!=");
			OperatorValues.Add(MaximoParameterOperator.LessThan, "<");
			OperatorValues.Add(MaximoParameterOperator.LessThanEquals, "<=");
			OperatorValues.Add(MaximoParameterOperator.GreaterThan, ">");
			OperatorValues.Add(MaximoParameterOperator.GreaterThanEquals, ">=");
			// Starts-with and ends-with are sent as the codes "SW" and "EW", unlike the symbolic
			// comparison operators.
			OperatorValues.Add(MaximoParameterOperator.EndsWith, "EW");
			OperatorValues.Add(MaximoParameterOperator.StartsWith, "SW");
		}

		/// <summary>
		/// Gets or sets the operator used with this parameter. Default is <see cref="MaximoParameterOperator.Default"/>
		/// </summary>
		public MaximoParameterOperator Operator { get; set; }

		/// <summary>
		/// Callers must check that Operator is not Default before reading this, as the XML input
		/// saver does.
		/// </summary>
		public string OperatorValue
		{
			get { return OperatorValues[Operator]; }
		}

		/// <summary>
		/// Gets or sets the operator mode used for this parameter. When set to <c>false</c>, the parameter in question
		/// is used with an AND operator. When set to <c>true</c>, puts it in OR mode.
		/// </summary>
		public bool OperandModeOR { get; set; }

	}
}
