/*
 * Serializable directory node that passes its display name as both base constructor arguments;
 * FullName is a separate serialized string set by callers.
 */
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector;
namespace ElbeRix.Flow.Connector.BarTender.Contracts
{
    [DataContract(Namespace = Connector.ConnectorNamespace)]
    public class DirectoryNode : ApiTreeNode
    {
        public DirectoryNode(string displayName) : base(displayName, displayName)
        {
        }

        [DataMember]
        public string FullName
        {
            get; set;
        }
    }
}
