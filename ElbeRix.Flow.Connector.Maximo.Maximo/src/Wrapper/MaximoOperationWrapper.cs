using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo.Wrapper
{
	/// <summary>
	/// Represents an operation of a service.
	/// </summary>
	public abstract class MaximoOperationWrapper
	{
		/// <summary>
		/// Gets the name of the operation.
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// Gets the parameter names for this operation.
		/// </summary>
		public abstract IEnumerable<string> ParameterNames { get; }

		/// <summary>
		/// Adds an input to this operation.
		/// </summary>
		/// <param name="name">The name of the parameter to set.</param>
		/// <param name="value">The value to set the specified parameter to.</param>
		/// <exception cref="InvalidOperationException">The parameter named <paramref name="name"/> doesn't exist</exception>
		/// <remarks>
		/// For query operations, additional instructions can be provided in the value to set the operator. (Ex:
		/// "<c>&gt;= 123</c>" would focus on REF numbers greater than or equal to 123.) Appending <c>SW:</c> or
		/// <c>EW:</c> to the value will act as "starts with" or "ends with" operators, respectively. (Ex:
		/// "<c>EW: 123</c>" would find REF numbers that end with "123".)
		/// </remarks>
		public abstract void AddInput(string name, string value);

		/// <summary>
		/// Creates the SOAP request for the current state of this operation.
		/// </summary>
		public abstract XDocument CreateSoapRequest();

		/// <summary>
		/// Gets a value indicating whether the operation has expected side effects on the database.
		/// Results of operations with side effects may be cached and/or stored to allow effective rollback.
		/// </summary>
		public abstract bool HasSideEffects { get; }

		/// <summary>
		/// Gets a value indicating whether the operation is a query, and therefore needs to
		/// be evaluated to produce an output data set.
		/// </summary>
		public abstract bool IsQuery { get; }

		/// <summary>
		/// Gets OR/AND of operation. Note: Not applicable for standard service WSDLs. Throws an <see cref="InvalidOperationException"/> if <see cref="IsQuery"/> is <c>false</c>.
		/// </summary>
		public abstract ConditionRelation QueryConditionRelation { get; set; }

		/// <summary>
		/// Gets or sets the query order field. Note: Not applicable for standard service WSDLs. Throws an <see cref="InvalidOperationException"/> if <see cref="IsQuery"/> is <c>false</c>.
		/// </summary>
		public abstract string QueryOrderField { get; set; }

		/// <summary>
		/// Gets the list of names that identify output data fields in 
		/// results of this operation.
		/// </summary>
		public abstract IEnumerable<string> OutputFieldNames { get; }

		/// <summary>
		/// Specifies the available OR/AND condition relations between input conditions.
		/// </summary>
		public enum ConditionRelation
		{
			/// <summary>
			/// All conditions need to be satisfied (logical AND).
			/// </summary>
			And,
			/// <summary>
			/// At least one condition needs to be satisfied (logical OR).
			/// </summary>
			Or
		}
	}
}
