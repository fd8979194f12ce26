/*
 * Oracle variant of the SQL utilities. It reports table-qualified columns and unqualified tables
 * that lack an owner prefix as ApplicationOwnerMissing, and it rewrites the word "Location" before
 * ValidateSql parses.
 */
using System.Collections.Generic;
using gudusoft.gsqlparser;

namespace ElbeRix.Flow.Connector.Database.Validation
{
    internal class OracleCommandSqlValidator : DatabaseCommandSqlUtils
    {
		public OracleCommandSqlValidator(TGSqlParser parser):base(parser)
		{
		}

		protected override IEnumerable<DataBaseCommandSqlValidationError> AdditionalVendorSpecificValidation(TCustomSqlStatement sqlStatement)
		{
			foreach (TSourceToken token in sqlStatement.SourceTokenList)
			{
				// Matches a column whose parent token is a table, where that table has no parent
				// or its parent is not an owner. For example, t.col is reported but owner.t.col is
				// not.
				if (token.DBObjType == TDBObjType.ttobjcolumn && token.ParentToken != null &&
					token.ParentToken.DBObjType == TDBObjType.ttobjtable && 
					(token.ParentToken.ParentToken == null || token.ParentToken.ParentToken.DBObjType != TDBObjType.ttobjowner))
				{
					yield return new DataBaseCommandSqlValidationError(token.XPosition,
						token.YPosition, token.Offset,
						"Missing application owner on: " + token.AsText, token.AsText, SqlValidationErrorType.ApplicationOwnerMissing);
				}
			}
		}

		protected override IEnumerable<DataBaseCommandSqlValidationError> CheckForErrorsOnTableToken(TSourceToken sourceToken)
	    {
			// Function tokens also raise the table-token event and are never reported.
			if (sourceToken.DBObjType == TDBObjType.ttmsfunction)
			{
				yield break;
			}

			// Reports an unqualified table unless it is DUAL or a substituted placeholder; the
			// table-token handler collects these errors only while ValidateSql parses.
			if (string.IsNullOrEmpty(sourceToken.PrefixText) 
				&& sourceToken.AsText.ToUpper() != "DUAL" 
				&& !valuesToIgnoreValidationErrorsOn.Contains(sourceToken.AsText))
		    {
			    yield return new DataBaseCommandSqlValidationError(sourceToken.XPosition,
				    sourceToken.YPosition, sourceToken.Offset,
				    "Missing application owner on: " + sourceToken.AsText, sourceToken.AsText, SqlValidationErrorType.ApplicationOwnerMissing);
		    }
	    }

	    /// <summary>
	    /// Runs the base whole-word rewrite for "Location", limited by the number of AcceptedTokens
	    /// entries.
	    /// </summary>
	    protected override string ForceParserToAcceptTokens(string sqlToValidate)
	    {
		    return ForceParserToAcceptToken(sqlToValidate, "Location");
	    }
    }
}
