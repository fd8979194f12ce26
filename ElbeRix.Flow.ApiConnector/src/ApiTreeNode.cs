using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;

namespace ElbeRix.Flow.ApiConnector
{
    /// <summary>A node on the path from a root of the API tree to an operation.</summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3", IsReference = true)]
    public class ParentNode
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string DisplayName { get; set; }
    }

    /// <summary>A node of a connector's API tree, holding operations and child nodes.</summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3", IsReference = true)]
    public class ApiTreeNode : ParentNode
    {
        public ApiTreeNode()
        {
        }

        public ApiTreeNode(string identifier, string displayName)
        {
            Identifier = identifier;
            DisplayName = displayName;
        }

        [DataMember]
        public string Description { get; set; }

        /// <summary>The icon name, resolved by the connector's icon service.</summary>
        [DataMember]
        public string Icon { get; set; }

        [DataMember]
        public string HelpLink { get; set; }

        /// <summary>The path from the root to this node (without the node itself).</summary>
        [DataMember]
        public ParentNode[] ParentNodes { get; set; } = new ParentNode[0];

        /// <summary>Null while not loaded; the metadata service fills it on request.</summary>
        [DataMember]
        public List<ApiTreeNode> ChildNodes { get; set; }

        /// <summary>Null while not loaded; the metadata service fills it on request.</summary>
        [DataMember]
        public List<OperationDescription> Operations { get; set; }

        public override string ToString() => DisplayName;
    }

    public class ErrorNode : ApiTreeNode
    {
        public ErrorNode(string displayName) : base("error", displayName) { }
    }

    public static class ParentNodeExtensions
    {
        public static ParentNode[] And(this ParentNode[] nodes, ParentNode node) => (nodes ?? new ParentNode[0]).Concat(new[] { node }).ToArray();
    }
}
