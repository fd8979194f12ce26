using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.IFSApplications10.Contracts
{
	/// <summary>
	/// Provides a detailed description of a IFS specific call.
	/// </summary>
	[DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
	public class IFSProcedureCallDescription : IFSOperationDescription
	{
		/// <summary>
		/// Adds no members of its own; its role is to mark the operation as a procedure call for
		/// serialization and type checks.
		/// </summary>
		public IFSProcedureCallDescription(string packageName, string identifier, string displayName) : base( packageName, identifier, displayName) {}
	}
}
