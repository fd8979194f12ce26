/*
 * Tree node that stands for an M3 program, serialized under the connector's contract namespace and
 * holding only what ApiTreeNode provides.
 */
using System.Runtime.Serialization;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;

namespace ElbeRix.Flow.Connector.M3.Contracts
{
    [DataContract(Namespace = NetMessageTags.Namespace)]
    public class M3ProgramNode : ApiTreeNode
    {
        public M3ProgramNode(string identifier, string displayName) : base(identifier, displayName)
        {
        }
    }
}
