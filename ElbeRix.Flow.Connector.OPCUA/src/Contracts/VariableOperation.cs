/*
 * Describes one operation on a variable node and carries the OPC reference and data type it acts
 * on.
 */
using Opc.Ua;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.OPCUA.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public sealed class VariableOperation : AssemblyMethodDescription
    {
        public VariableOperation(string identifier, string displayName, bool hasSideEffects) : base(identifier, displayName, hasSideEffects)
        {
        }

        [DataMember]
        public ReferenceDescription ReferenceDescription { get; set; }

        [DataMember]
        public Int32 DataType;

        public override string GetGlobalIdentifier()
        {
            // A null NodeId adds an empty string, so identifier "Read" then yields ".Value.Read".
            return ReferenceDescription.NodeId?.ToString() + ".Value." + Identifier;
        }
    }
}
