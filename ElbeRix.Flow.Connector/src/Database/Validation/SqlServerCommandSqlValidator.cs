/*
 * SQL Server variant. It reports no table-token errors and additionally strips single quotes and
 * square brackets from aliases, e.g. "[Total]" becomes Total.
 */
using System.Collections.Generic;
using gudusoft.gsqlparser;

namespace ElbeRix.Flow.Connector.Database.Validation
{
	internal class SqlServerCommandSqlValidator : DatabaseCommandSqlUtils
	{
		public SqlServerCommandSqlValidator(TGSqlParser parser) : base(parser)
		{
			
		}

		protected override string TrimAlias(string fieldName)
		{
			return base.TrimAlias(fieldName).Trim('\'').Trim('[', ']');
		}

		protected override IEnumerable<DataBaseCommandSqlValidationError> CheckForErrorsOnTableToken(TSourceToken sourceToken)
		{
			yield break;
		}
	}
}
