using System.Collections.Generic;
using System.Runtime.Serialization;

using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    /// <summary>A metadata request names the connector instance and carries its configuration.</summary>
    [DataContract(Namespace = ContractNamespace.Value)]
    public abstract class GetMetadataRequest
    {
        [DataMember]
        public string ConnectorName { get; set; }

        [DataMember]
        public Dictionary<string, string> Configuration { get; set; } = new Dictionary<string, string>();

        /// <summary>Asks the service to bypass its caches.</summary>
        [DataMember]
        public bool NonCachedDataRequired { get; set; }
    }

    /// <summary>A response a client may keep in its metadata cache.</summary>
    [DataContract(Namespace = ContractNamespace.Value)]
    public abstract class CacheableResponse
    {
        /// <summary>Whether any of the answer came from the connector's own metadata cache (the Studio offers a refresh then).</summary>
        [DataMember]
        public bool AnyDataCached { get; set; }
    }

    [DataContract(Namespace = ContractNamespace.Value)]
    public class GetRootNodesRequest : GetMetadataRequest
    {
    }

    [DataContract(Namespace = ContractNamespace.Value)]
    public class GetRootNodesResponse : CacheableResponse
    {
        [DataMember]
        public bool AnyFailures { get; set; }

        [DataMember]
        public List<ApiTreeNode> ApiTreeNodes { get; set; } = new List<ApiTreeNode>();
    }

    [DataContract(Namespace = ContractNamespace.Value)]
    public class GetChildNodesRequest : GetMetadataRequest
    {
        [DataMember]
        public ApiTreeNode ApiTreeNode { get; set; }
    }

    [DataContract(Namespace = ContractNamespace.Value)]
    public class GetChildNodesResponse : CacheableResponse
    {
        [DataMember]
        public IList<ApiTreeNode> ApiTreeNodes { get; set; } = new List<ApiTreeNode>();
    }

    [DataContract(Namespace = ContractNamespace.Value)]
    public class GetOperationsRequest : GetMetadataRequest
    {
        [DataMember]
        public ApiTreeNode ApiTreeNode { get; set; }
    }

    [DataContract(Namespace = ContractNamespace.Value)]
    public class GetOperationsResponse : CacheableResponse
    {
        [DataMember]
        public List<OperationDescription> Operations { get; set; } = new List<OperationDescription>();

        /// <summary>The node's triggers, where a source lists them apart from its operations.</summary>
        [DataMember]
        public List<TriggerDescription> Triggers { get; set; }
    }

    [DataContract(Namespace = ContractNamespace.Value)]
    public class GetParametersRequest : GetMetadataRequest
    {
        [DataMember]
        public OperationDescription Operation { get; set; }
    }

    [DataContract(Namespace = ContractNamespace.Value)]
    public class GetParametersResponse : CacheableResponse
    {
        [DataMember]
        public List<MethodParameterDescription> Parameters { get; set; } = new List<MethodParameterDescription>();
    }
}
