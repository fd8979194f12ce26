/*
 * Defines the tree node type for a .NET API class, serialized by reference so shared node
 * instances keep their identity.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3", IsReference = true)]
    public class AssemblyApiTreeNode : ApiTreeNode
    {
        public AssemblyApiTreeNode(string identifier, string displayName) : base(identifier, displayName) { }
    }
}
