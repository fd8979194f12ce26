namespace ElbeRix.Flow.Connector.Database
{
	/// <summary>
	/// Database types supported by flow
	/// </summary>
	public enum DatabaseType
	{
		/// <summary>
		/// Database type is OracleDatabase
		/// </summary>
		OracleDatabase = 0,
		/// <summary>
		/// Database type is OracleDatabaseManaged
		/// </summary>
		OracleDatabaseManaged = 1,
		/// <summary>
		/// Database type is MicrosoftSqlServer
		/// </summary>
		MicrosoftSqlServer = 2,
		/// <summary>
		/// Database type is IBMDB2iSeries
		/// </summary>
		IBMDB2iSeries = 3,
		/// <summary>
		/// Database type is IBMDB2
		/// </summary>
		IBMDB2 = 4,
		/// <summary>
		/// Database type is MySql
		/// </summary>
		MySql = 5,
		/// <summary>
		/// Database type is IFS
		/// </summary>
		IFS = 6,

		/// <summary>
		/// Database type is IFS10
		/// </summary>
		IFS10 = 7
	}
}
