using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.IFSApplications10.Contracts
{
	/// <summary>
	/// Tree node for a logical unit in the API browser.
	/// </summary>
	[DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class LogicalUnitNode : ApiTreeNode
    {
        /// <summary>
        /// Initializes a new instance of LogicalUnitNode.
        /// The text of the node is set to the same value as the Identifier.
        /// </summary>
        /// <param name="identifier">The primary unique object identifier.</param>
        public LogicalUnitNode(string identifier) : base(identifier, identifier) { }

        /// <summary>
        /// Initializes a new instance of LogicalUnitNode.
        /// </summary>
        /// <param name="identifier">The primary unique object identifier.</param>
        /// <param name="displayName">The readable object name that is translated into the user's preferred client language.</param>
		public LogicalUnitNode(string identifier, string displayName) : base(identifier, displayName) { }

		/// <summary>
        /// Gets or sets the number of methods/procedures this logical unit supports
        /// </summary>
		public int NumberOfMethods { get; set; }
    }
}
