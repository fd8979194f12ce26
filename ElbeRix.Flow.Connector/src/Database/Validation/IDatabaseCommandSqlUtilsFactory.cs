namespace ElbeRix.Flow.Connector.Database.Validation
{
	/// <summary>
	/// Exposes functionality to create an <see cref="IDatabaseCommandSqlUtils"/> bases on a <see cref="DatabaseType"/>
	/// </summary>
	public interface IDatabaseCommandSqlUtilsFactory
	{
		/// <summary>
		/// Creates an <see cref="IDatabaseCommandSqlUtils"/> based on the passed <see cref="DatabaseType"/>
		/// </summary>
		/// <param name="databaseType">the <see cref="DatabaseType"/> of the database to create the <see cref="IDatabaseCommandSqlUtils"/> for</param>
		/// <returns>new <see cref="IDatabaseCommandSqlUtils"/></returns>
		IDatabaseCommandSqlUtils CreateUtils(DatabaseType databaseType);

	}
}
