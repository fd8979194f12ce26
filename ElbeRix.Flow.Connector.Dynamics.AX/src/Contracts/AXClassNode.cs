using System.Collections.Generic;
using System.Runtime.Serialization;

using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Dynamics.AX.Contracts
{
    /// <summary>
    /// A tree node for an AX class, serialized with the same namespace as the other contracts here.
    /// </summary>
    [DataContract(Namespace = "http://connector.example/connector/apiconnector/1.3")]
    public class AXClassNode : ApiTreeNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AXClassNode"/> class.
        /// </summary>
        /// <param name="identifier">The identifier, i.e. the name of table.</param>
        /// <param name="displayName">The display name, i.e. the label of the table.</param>
        /// <param name="names">The table names path to this node, in the tree.</param>
        /// <param name="isRootNode">if set to <c>true</c> [is root node].</param>
        public AXClassNode(string identifier, string displayName, List<string> names, bool isRootNode)
            :base(identifier, displayName)
        {
            // The list is stored as given, not copied, so later changes by the caller show
            // through.
            Names = names;
            // Only the constructor sets this, because the setter is private.
            IsRootNode = isRootNode;
        }

        /// <summary>
        /// Gets the names, i.e. the path of node(s), leading to this node.
        /// </summary>
        [DataMember]
        public List<string> Names { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is root node.
        /// </summary>
        [DataMember]
        public bool IsRootNode { get; private set; }
    }
}
