/*
 * Adapts an object service operation to the generic wrapper. String inputs are parsed to the
 * parameter's declared type after an optional operator prefix is stripped, and the query settings
 * map onto the query operation's OR mode and order field. Query operations also expose a
 * pseudo-parameter for a raw WHERE clause. Their output fields are the flattened field names of
 * the same service's Create operation. Whether the operation is a query depends only on its
 * runtime type, which also decides HasSideEffects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo.Wrapper
{
	/// <summary>
	/// Represents an operation of an object service.
	/// </summary>
	internal class MaximoObjectServiceOperationWrapper : MaximoOperationWrapper
	{

		private readonly MaximoOperation operation;
		private readonly MaximoObjectService service;

		public MaximoObjectServiceOperationWrapper(MaximoObjectService service, MaximoOperation operation)
		{
			this.service = service;
			this.operation = operation;
		}

		public override string Name
		{
			get
			{
				return operation.ShortName;
			}
		}

		public override IEnumerable<string> ParameterNames
		{
			get
			{
				// The pseudo-parameter is listed first. AddInput intercepts it before any
				// parameter lookup, since the operation itself has no parameter by that name.
				if (IsQuery)
					yield return "SQL WHERE";
				foreach (string a in operation.ParameterNames)
					yield return a;
			}
		}

		public override void AddInput(string name, string value)
		{
			if (name == "SQL WHERE")
			{
				(operation as MaximoQueryOperation).Where = value;
				return;
			}
			// The value is passed twice, so the prefix can be stripped in place; for example, ">=
			// 5" yields GreaterThanEquals and leaves "5".
			MaximoParameterOperator o = GetOperator(value, ref value);
			// Parameter types other than the three handled here fall through, and the input is
			// silently ignored.
			switch (operation.GetParameter(name).Type)
			{
				case MaximoParameterType.String:
					// Empty values are skipped, including those left empty once an operator is
					// stripped, so the input is never added.
					if (!String.IsNullOrEmpty(value))
					{
						if (operation is MaximoQueryOperation)
							(operation as MaximoQueryOperation).AddInput(name, value, o);
						else
							operation.AddInput(name, value);
					}
					break;
				case MaximoParameterType.DateTime:
					// DateTime.Parse follows the current culture and throws FormatException on
					// unparsable text.
					if (!String.IsNullOrEmpty(value))
					{
						if (operation is MaximoQueryOperation)
							(operation as MaximoQueryOperation).AddInput(name, DateTime.Parse(value), o);
						else
							operation.AddInput(name, DateTime.Parse(value));
					}
					break;
				case MaximoParameterType.Boolean:
					// Booleans ignore any operator. Boolean.Parse accepts only true or false in
					// any case and throws on anything else.
					if (!String.IsNullOrEmpty(value))
						operation.AddInput(name, Boolean.Parse(value));
					break;
			}
		}

		public override XDocument CreateSoapRequest()
		{
			return operation.CreateSOAPEnvelope();
		}

		public override bool HasSideEffects
		{
			get { return !IsQuery; }
		}

		public override bool IsQuery
		{
			get { return operation is MaximoQueryOperation; }
		}

		public override IEnumerable<string> OutputFieldNames
		{
			get
			{
				if (operation is MaximoQueryOperation)
					return GetQueryFields(service.GetOperation("Create"));
				return Enumerable.Empty<string>();
			}
		}

		/// <summary>
		/// Gets OR/AND of operation. Note: Not applicable for standard service WSDLs. Throws an <see cref="InvalidOperationException"/> if <see cref="IsQuery"/> is <c>false</c>.
		/// </summary>
		public override ConditionRelation QueryConditionRelation
		{
			get
			{
				if (IsQuery)
					return (operation as MaximoQueryOperation).OperandMode ? ConditionRelation.Or : ConditionRelation.And;
				else
					throw new InvalidOperationException();
			}
			set
			{
				if (IsQuery)
					(operation as MaximoQueryOperation).OperandMode = (value == ConditionRelation.Or);
				else
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Gets or sets the query order field. Note: Not applicable for standard service WSDLs. Throws an <see cref="InvalidOperationException"/> if <see cref="IsQuery"/> is <c>false</c>.
		/// </summary>
		public override string QueryOrderField
		{
			get
			{
				if (IsQuery)
					return (operation as MaximoQueryOperation).OrderBy;
				else
					throw new InvalidOperationException();
			}

			set
			{
				if (IsQuery)
					(operation as MaximoQueryOperation).OrderBy = value;
				else
					throw new InvalidOperationException();
			}
		}

		private static IEnumerable<string> GetQueryFields(MaximoOperation operation)
		{
			return operation.ParameterNames
				.Select(p => operation.GetParameter(p))
				.SelectMany(p => GetFields(p, ""));
		}

		/// <summary>
		/// Flattens depth-first with underscore-joined paths. A leaf X inside compound B inside A
		/// is reached with parents "", "A" and "A_B", which gives A_B_X; a top-level leaf keeps its
		/// bare name.
		/// </summary>
		private static IEnumerable<string> GetFields(MaximoParameter parameter, string parent)
		{
			string prefix = (String.IsNullOrEmpty(parent) ? "" : parent + "_");
			if (parameter.Type == MaximoParameterType.Compound)
			{
				MaximoCompoundParameter compoundParameter = (parameter as MaximoCompoundParameter);
				return compoundParameter.SubParameterNames.Select(p => compoundParameter.GetSubParameter(p))
					.SelectMany(p => GetFields(p, prefix + parameter.Name));
			}
			else
				return Enumerable.Repeat(prefix + parameter.Name, 1);
		}

		private MaximoParameterOperator GetOperator(string parameterValue, ref string strippedValue)
		{
			Dictionary<string, MaximoParameterOperator> o = new Dictionary<string, MaximoParameterOperator>()
			{
				{ ">", MaximoParameterOperator.GreaterThan },
				{ ">=", MaximoParameterOperator.GreaterThanEquals },
				{ "<", MaximoParameterOperator.LessThan },
				{ "<=", MaximoParameterOperator.LessThanEquals },
				{ "=", MaximoParameterOperator.Equals },
				{ "!=", MaximoParameterOperator.NotEquals },
				{ "SW:", MaximoParameterOperator.StartsWith },
				{ "EW:", MaximoParameterOperator.EndsWith}
			};
			if (parameterValue != null && o.Keys.Any(k => parameterValue.StartsWith(k)))
			{
				// A value can match several keys, since ">=" also starts with ">", so the longest
				// key wins. Otherwise ">= 5" would become GreaterThan with "= 5".
				string k = o.Keys.Where(k2 => parameterValue.StartsWith(k2)).OrderByDescending(k2 => k2.Length).First();
				// Whitespace left after the prefix is trimmed, so "SW: abc" gives "abc". Matching
				// is case-sensitive, so "sw:" is not recognised.
				strippedValue = strippedValue.Substring(k.Length).Trim();
				return o[k];
			}
			else
				return MaximoParameterOperator.Default;
		}

	}
}
