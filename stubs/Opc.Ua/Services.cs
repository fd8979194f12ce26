// Stand-in for the OPC UA .NET SDK (Opc.Ua.Core): the service request/result structures of Read, Write, Browse,
// Call and HistoryRead, arguments, identity tokens and the node model the client's node cache hands out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Opc.Ua
{
    public class RequestHeader : IEncodeable
    {
        public NodeId AuthenticationToken { get; set; }

        public DateTime Timestamp { get; set; }

        public uint RequestHandle { get; set; }

        public uint TimeoutHint { get; set; }
    }

    public class ResponseHeader : IEncodeable
    {
        public DateTime Timestamp { get; set; }

        public uint RequestHandle { get; set; }

        public StatusCode ServiceResult { get; set; }

        public DiagnosticInfo ServiceDiagnostics { get; set; }

        public List<string> StringTable { get; set; } = new List<string>();
    }

    public class ReadValueId : IEncodeable
    {
        public NodeId NodeId { get; set; }

        public uint AttributeId { get; set; } = Attributes.Value;

        public string IndexRange { get; set; }

        public QualifiedName DataEncoding { get; set; }
    }

    public class ReadValueIdCollection : List<ReadValueId>
    {
        public ReadValueIdCollection() { }
        public ReadValueIdCollection(IEnumerable<ReadValueId> items) : base(items) { }
    }

    public class WriteValue : IEncodeable
    {
        public NodeId NodeId { get; set; }

        public uint AttributeId { get; set; } = Attributes.Value;

        public string IndexRange { get; set; }

        public DataValue Value { get; set; } = new DataValue();
    }

    public class WriteValueCollection : List<WriteValue>
    {
        public WriteValueCollection() { }
        public WriteValueCollection(IEnumerable<WriteValue> items) : base(items) { }
    }

    public class BrowseDescription : IEncodeable
    {
        public NodeId NodeId { get; set; }

        public BrowseDirection BrowseDirection { get; set; }

        public NodeId ReferenceTypeId { get; set; }

        public bool IncludeSubtypes { get; set; }

        public uint NodeClassMask { get; set; }

        public uint ResultMask { get; set; }
    }

    public class BrowseDescriptionCollection : List<BrowseDescription>
    {
        public BrowseDescriptionCollection() { }
        public BrowseDescriptionCollection(IEnumerable<BrowseDescription> items) : base(items) { }
    }

    /// <summary>One reference found by Browse; shows as its display name.</summary>
    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public class ReferenceDescription : IEncodeable
    {
        [DataMember(Order = 1)]
        public NodeId ReferenceTypeId { get; set; }

        [DataMember(Order = 2)]
        public bool IsForward { get; set; }

        [DataMember(Order = 3)]
        public ExpandedNodeId NodeId { get; set; }

        [DataMember(Order = 4)]
        public QualifiedName BrowseName { get; set; }

        [DataMember(Order = 5)]
        public LocalizedText DisplayName { get; set; }

        [DataMember(Order = 6)]
        public NodeClass NodeClass { get; set; }

        [DataMember(Order = 7)]
        public ExpandedNodeId TypeDefinition { get; set; }

        public override string ToString()
        {
            if (!LocalizedText.IsNullOrEmpty(DisplayName))
            {
                return DisplayName.Text;
            }
            return !QualifiedName.IsNull(BrowseName) ? BrowseName.Name : Utils.Format("(unknown {0})", NodeClass.ToString().ToLowerInvariant());
        }
    }

    public class ReferenceDescriptionCollection : List<ReferenceDescription>
    {
        public ReferenceDescriptionCollection() { }
        public ReferenceDescriptionCollection(IEnumerable<ReferenceDescription> items) : base(items) { }
    }

    /// <summary>Describes one input or output argument of a method.</summary>
    public class Argument : IEncodeable
    {
        public Argument()
        {
        }

        public Argument(string name, NodeId dataType, int valueRank, string description)
        {
            Name = name;
            DataType = dataType;
            ValueRank = valueRank;
            Description = description;
        }

        public string Name { get; set; }

        public NodeId DataType { get; set; }

        public int ValueRank { get; set; } = -1;

        public List<uint> ArrayDimensions { get; set; } = new List<uint>();

        public LocalizedText Description { get; set; }

        public override string ToString() => Name;
    }

    public class HistoryReadDetails : IEncodeable
    {
    }

    public class ReadRawModifiedDetails : HistoryReadDetails
    {
        public bool IsReadModified { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public uint NumValuesPerNode { get; set; }

        public bool ReturnBounds { get; set; }
    }

    public class AggregateConfiguration : IEncodeable
    {
        public bool UseServerCapabilitiesDefaults { get; set; }

        public bool TreatUncertainAsBad { get; set; }

        public byte PercentDataBad { get; set; } = 100;

        public byte PercentDataGood { get; set; } = 100;

        public bool UseSlopedExtrapolation { get; set; }
    }

    public class ReadProcessedDetails : HistoryReadDetails
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public double ProcessingInterval { get; set; }

        public NodeIdCollection AggregateType { get; set; } = new NodeIdCollection();

        public AggregateConfiguration AggregateConfiguration { get; set; } = new AggregateConfiguration();
    }

    public class ReadAtTimeDetails : HistoryReadDetails
    {
        public DateTimeCollection ReqTimes { get; set; } = new DateTimeCollection();

        public bool UseSimpleBounds { get; set; }
    }

    public class HistoryReadValueId : IEncodeable
    {
        public NodeId NodeId { get; set; }

        public string IndexRange { get; set; }

        public QualifiedName DataEncoding { get; set; }

        public byte[] ContinuationPoint { get; set; }
    }

    public class HistoryReadValueIdCollection : List<HistoryReadValueId>
    {
        public HistoryReadValueIdCollection() { }
        public HistoryReadValueIdCollection(IEnumerable<HistoryReadValueId> items) : base(items) { }
    }

    public class HistoryReadResult : IEncodeable
    {
        public StatusCode StatusCode { get; set; }

        public byte[] ContinuationPoint { get; set; }

        public ExtensionObject HistoryData { get; set; }
    }

    public class HistoryReadResultCollection : List<HistoryReadResult>
    {
        public HistoryReadResultCollection() { }
        public HistoryReadResultCollection(IEnumerable<HistoryReadResult> items) : base(items) { }
    }

    public class HistoryData : IEncodeable
    {
        public DataValueCollection DataValues { get; set; } = new DataValueCollection();
    }

    public class ModificationInfo : IEncodeable
    {
        public DateTime ModificationTime { get; set; }

        public HistoryUpdateType UpdateType { get; set; }

        public string UserName { get; set; }
    }

    public class ModificationInfoCollection : List<ModificationInfo>
    {
        public ModificationInfoCollection() { }
        public ModificationInfoCollection(IEnumerable<ModificationInfo> items) : base(items) { }
    }

    public class HistoryModifiedData : HistoryData
    {
        public ModificationInfoCollection ModificationInfos { get; set; } = new ModificationInfoCollection();
    }

    public enum MessageSecurityMode
    {
        Invalid = 0,
        None = 1,
        Sign = 2,
        SignAndEncrypt = 3
    }

    public enum UserTokenType
    {
        Anonymous = 0,
        UserName = 1,
        Certificate = 2,
        IssuedToken = 3
    }

    public static class SecurityPolicies
    {
        public const string None = "http://opcfoundation.org/UA/SecurityPolicy#None";
        public const string Basic256Sha256 = "http://opcfoundation.org/UA/SecurityPolicy#Basic256Sha256";
    }

    public class ApplicationDescription : IEncodeable
    {
        public string ApplicationUri { get; set; }

        public string ProductUri { get; set; }

        public LocalizedText ApplicationName { get; set; }

        public ApplicationType ApplicationType { get; set; }
    }

    public class EndpointDescription : IEncodeable
    {
        public string EndpointUrl { get; set; }

        public ApplicationDescription Server { get; set; } = new ApplicationDescription();

        public MessageSecurityMode SecurityMode { get; set; }

        public string SecurityPolicyUri { get; set; }

        public byte SecurityLevel { get; set; }

        public string TransportProfileUri { get; set; } = "http://opcfoundation.org/UA-Profile/Transport/uatcp-uasc-uabinary";
    }

    public class EndpointDescriptionCollection : List<EndpointDescription>
    {
        public EndpointDescriptionCollection() { }
        public EndpointDescriptionCollection(IEnumerable<EndpointDescription> items) : base(items) { }
    }

    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public class UserIdentityToken : IEncodeable
    {
        [DataMember(Order = 0)]
        public string PolicyId { get; set; }
    }

    public class AnonymousIdentityToken : UserIdentityToken
    {
    }

    public class UserNameIdentityToken : UserIdentityToken
    {
        public string UserName { get; set; }

        public byte[] Password { get; set; }

        public string EncryptionAlgorithm { get; set; }
    }

    public class X509IdentityToken : UserIdentityToken
    {
        public byte[] CertificateData { get; set; }
    }

    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public class IssuedIdentityToken : UserIdentityToken
    {
        [DataMember(Order = 1)]
        public byte[] TokenData { get; set; }

        [DataMember(Order = 2)]
        public string EncryptionAlgorithm { get; set; }
    }

    /// <summary>A node as the client's node cache hands it out.</summary>
    public interface INode
    {
        ExpandedNodeId NodeId { get; }

        NodeClass NodeClass { get; }

        QualifiedName BrowseName { get; }

        LocalizedText DisplayName { get; }

        ExpandedNodeId TypeDefinitionId { get; }
    }

    public interface ILocalNode : INode
    {
        new NodeId NodeId { get; }

        new NodeId TypeDefinitionId { get; }

        IReferenceCollection References { get; }
    }

    public interface IReference
    {
        NodeId ReferenceTypeId { get; }

        bool IsInverse { get; }

        ExpandedNodeId TargetId { get; }
    }

    public interface IReferenceCollection : ICollection<IReference>
    {
        IList<IReference> Find(NodeId referenceTypeId, bool isInverse, bool includeSubtypes, ITypeTable typeTree);
    }

    /// <summary>The reference type hierarchy (HasSubtype between reference types).</summary>
    public interface ITypeTable
    {
        bool IsTypeOf(NodeId subTypeId, NodeId superTypeId);
    }

    public class ReferenceNode : IReference
    {
        public ReferenceNode(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            ReferenceTypeId = referenceTypeId;
            IsInverse = isInverse;
            TargetId = targetId;
        }

        public NodeId ReferenceTypeId { get; }

        public bool IsInverse { get; }

        public ExpandedNodeId TargetId { get; }
    }

    public class ReferenceCollection : List<IReference>, IReferenceCollection
    {
        public IList<IReference> Find(NodeId referenceTypeId, bool isInverse, bool includeSubtypes, ITypeTable typeTree)
        {
            return this.Where(r => r.IsInverse == isInverse && (r.ReferenceTypeId == referenceTypeId || includeSubtypes && typeTree != null && typeTree.IsTypeOf(r.ReferenceTypeId, referenceTypeId))).ToList();
        }
    }

    public class Node : ILocalNode
    {
        public NodeId NodeId { get; set; }

        public NodeClass NodeClass { get; set; }

        public QualifiedName BrowseName { get; set; }

        public LocalizedText DisplayName { get; set; }

        public LocalizedText Description { get; set; }

        public NodeId TypeDefinitionId { get; set; }

        public IReferenceCollection References { get; } = new ReferenceCollection();

        ExpandedNodeId INode.NodeId => NodeId;

        ExpandedNodeId INode.TypeDefinitionId => TypeDefinitionId;

        /// <summary>
        /// In this stub, a display name with empty text is returned as an empty string, and null is
        /// returned when both names are null. The SDK's Node instead falls back from an empty
        /// display name to the browse name, and then to "(unknown …)" built from the node class, as
        /// ReferenceDescription.ToString does above.
        /// </summary>
        public override string ToString() => DisplayName?.Text ?? BrowseName?.Name;
    }
}
