using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Database.Validation
{
	/// <summary>
	/// Defines functionality for test and generation odatabase server SQL code
	/// </summary>
	public interface IDatabaseCommandSqlUtils
	{
		/// <summary>
		/// Validates an SQL-Statement
		/// </summary>
		/// <param name="sqlToValidate"> SQL-Statement to validate</param>
		/// <param name="checkAliases">  If true, we check that we have only alias names, no calculations </param>
		/// <param name="handleFlowVariables">if true, we handle flow variables by escaping them into a token value, to prevent errors if the token value is a database function</param>
		IEnumerable<DataBaseCommandSqlValidationError> ValidateSql(string sqlToValidate,
			bool checkAliases, bool handleFlowVariables);

		/// <summary>
		/// Returns the SQL statement formatted as pretty text
		/// </summary>
		string SqlAsPrettyText(string inputSql);

		/// <summary>
		/// Provides some space between all words, fixes aliases with reserved keywords as name
		/// and fixes missing aliases.
		/// </summary>
		/// <param name="sqlToValidate"> SQL-Statement to validate</param>
		/// <param name="handleFlowVariables">if true, we handle flow variables by escaping them into a token value, to prevent errors if the token value is a database function</param>
		string GenerateAliases(string sqlToValidate, bool handleFlowVariables);
	}
}
