/*
 * Represents a browse tree node that keeps, as serialized data members, the OPC UA reference
 * description of the node itself and of its parent, alongside the identifier and display name from
 * ApiTreeNode.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using Opc.Ua;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.OPCUA.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3", IsReference = true)]
    public class OPCNode : ApiTreeNode
    {
        public OPCNode(string identifier, string displayName) : base(identifier, displayName)
        {
        }

        [DataMember]
        public ReferenceDescription ReferenceDescription { get; set; }

        [DataMember]
        public ReferenceDescription ParentReferenceDescription { get; set; }

    }
}
