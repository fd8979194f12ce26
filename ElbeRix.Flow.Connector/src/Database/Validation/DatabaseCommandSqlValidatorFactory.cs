/*
 * Maps a DatabaseType to an SQL validator built around a new vendor-specific TGSqlParser on each
 * call. Both Oracle types and both IFS types share the Oracle validator. The two DB2 types and
 * MySql use the base class, which has no vendor checks. Any other value throws
 * ArgumentOutOfRangeException.
 */
using System;
using gudusoft.gsqlparser;

namespace ElbeRix.Flow.Connector.Database.Validation
{
	public class DatabaseCommandSqlValidatorFactory : IDatabaseCommandSqlUtilsFactory
	{
		public IDatabaseCommandSqlUtils CreateUtils(DatabaseType databaseType)
		{
			switch (databaseType)
			{
				case DatabaseType.MicrosoftSqlServer:
					return new SqlServerCommandSqlValidator(new TGSqlParser(TDbVendor.DbVMssql));
				case DatabaseType.OracleDatabase:
				case DatabaseType.OracleDatabaseManaged:
				case DatabaseType.IFS:
				case DatabaseType.IFS10:
					return new OracleCommandSqlValidator(new TGSqlParser(TDbVendor.DbVOracle));
				case DatabaseType.IBMDB2iSeries:
				case DatabaseType.IBMDB2:
					return new DatabaseCommandSqlUtils(new TGSqlParser(TDbVendor.DbVDB2));
				case DatabaseType.MySql:
					return new DatabaseCommandSqlUtils(new TGSqlParser(TDbVendor.DbVMysql));
				default:
					throw new ArgumentOutOfRangeException(nameof(databaseType), databaseType, null);
			}
		}
	}
}
