using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.IFSApplications10.Contracts
{
	/// <summary>
	/// Tree node for a module grouping logical units. NumberOfLogicalUnits has no DataMember
	/// attribute, so it is not serialized and reads 0 on the receiving side.
	/// </summary>
	[DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class ModuleNode : ApiTreeNode
    {
		/// <summary>
        /// Initializes a new instance of ModuleNode.
        /// </summary>
        /// <param name="identifier">The primary unique object identifier.</param>
        /// <param name="displayName">The readable object name that is translated into the user's preferred client language.</param>
        public ModuleNode(string identifier, string displayName) : base(identifier, displayName) { }

		/// <summary>
        /// Gets or sets the number of logical units this module supports
        /// </summary>
		public int NumberOfLogicalUnits { get; set; }
    }
}
