/*
 * Describes an OPC operation that calls a method: it adds a serialized ObjectId string and builds
 * its global identifier from the node id.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using System.Runtime.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Connector.OPCUA.Configuration;

namespace ElbeRix.Flow.Connector.OPCUA.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class CallMethodOperation : OPCOperation
    {
        public CallMethodOperation(string identifier, string displayName, bool hasSideEffects) : base(identifier, displayName, hasSideEffects)
        {
        }

        [DataMember]
        public string ObjectId { get; set; }

        /// <summary>
        /// Appends ".CallMethod" to the node id text. A null NodeId yields just ".CallMethod".
        /// </summary>
        public override string GetGlobalIdentifier() => ReferenceDescription.NodeId?.ToString() + ".CallMethod";
    }
}
