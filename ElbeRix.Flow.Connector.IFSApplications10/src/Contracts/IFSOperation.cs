using ElbeRix.Flow.ApiConnector.Contracts;

namespace ElbeRix.Flow.Connector.IFSApplications10.Contracts
{
	/// <summary>
	/// Identifies how a method will be executed.
	/// </summary>
	public enum IFSOperation
	{
		/// <summary>
		/// Corresponds to a method in a package
		/// </summary>
		PackageFunctionCall = 0,
		/// <summary>
		/// Corresponds to a stand alone procedure
		/// </summary>
		Procedure = 1,
		/// <summary>
		/// Corresponds to a rest standard call with an existing object key (method can be called by id)
		/// </summary>
		LogicalUnitStandardMethod = 2,
		/// <summary>
		/// Corresponds to a rest call for new in a logical unit
		/// </summary>
		New = 3,
		/// <summary>
		/// Corresponds to a rest call for modify in a logical unit
		/// </summary>
		Modify = 4,
		/// <summary>
		/// Corresponds to a rest call for remove in a logical unit
		/// </summary>
		Remove = 5,
		/// <summary>
		/// Corresponds to an IFS activity in an activity dialog.
		/// </summary>
		Activity = 6
	}

	/// <summary>
	/// Identifies what type of argument a parameter is of
	/// </summary>
	public enum IFSParameterArgumentType
	{
		/// <summary>
		/// Parameter of complex data type
		/// </summary>
		Parameter = 0,
		/// <summary>
		/// Returned value of complex data type
		/// </summary>
		ReturnValue = 1
	}
}
