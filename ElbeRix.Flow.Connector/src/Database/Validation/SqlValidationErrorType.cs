namespace ElbeRix.Flow.Connector.Database.Validation
{
	/// <summary>
	/// Defines values for validation errors
	/// </summary>
	public enum SqlValidationErrorType
	{
		/// <summary>
		/// Alias is missing
		/// </summary>
		AliasMissing = 0,
		/// <summary>
		/// Reserved keyword used
		/// </summary>
		ReservedKeywordUsed = 1,
		/// <summary>
		/// Owner of an application is missing
		/// </summary>
		ApplicationOwnerMissing = 2,
		/// <summary>
		/// And error occured in the syntax of the DBMS
		/// </summary>
		SyntaxError = 3,
		/// <summary>
		/// Not necessairly an error, but a proposal to insert additional information
		/// </summary>
		Unspecified = 4,

		/// <summary>
		/// Prohibited SQL code used
		/// </summary>
		ProhibitedSqlCodeUsed = 5,

		/// <summary>
		/// Inadvisable SQL code used
		/// </summary>
		InadvisableSqlCodeUsed = 6
	}
}
