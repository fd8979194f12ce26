// Stand-in for the OPC UA .NET SDK (Opc.Ua.Core): the built-in types (NodeId, ExpandedNodeId, QualifiedName,
// LocalizedText, StatusCode, DataValue, ExtensionObject), the enumerations and well-known ids (values as in the
// OPC UA specification) and the helpers the OPC UA connector (ElbeRix.Flow.Connector.OPCUA) calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace Opc.Ua
{
    public static class Namespaces
    {
        public const string OpcUaXsd = "http://opcfoundation.org/UA/2008/02/Types.xsd";
        public const string OpcUaConfig = "http://opcfoundation.org/UA/SDK/Configuration.xsd";
    }

    /// <summary>Marker for the structured types carried in an ExtensionObject.</summary>
    public interface IEncodeable
    {
    }

    public enum IdType
    {
        Numeric = 0,
        String = 1,
        Guid = 2,
        Opaque = 3
    }

    /// <summary>Node id with a namespace index and a numeric, string, Guid or opaque identifier; text form "ns=2;s=Name" / "i=85".</summary>
    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public class NodeId : IComparable
    {
        private ushort _namespaceIndex;
        private IdType _idType;
        private object _identifier = 0u;

        public NodeId()
        {
        }

        public NodeId(uint value) : this(value, 0)
        {
        }

        public NodeId(uint value, ushort namespaceIndex)
        {
            Set(namespaceIndex, IdType.Numeric, value);
        }

        public NodeId(string value, ushort namespaceIndex)
        {
            Set(namespaceIndex, IdType.String, value);
        }

        public NodeId(Guid value, ushort namespaceIndex)
        {
            Set(namespaceIndex, IdType.Guid, value);
        }

        public NodeId(byte[] value, ushort namespaceIndex)
        {
            Set(namespaceIndex, IdType.Opaque, value);
        }

        public static readonly NodeId Null = new NodeId();

        public ushort NamespaceIndex => _namespaceIndex;

        public IdType IdType => _idType;

        public object Identifier => _identifier;

        public bool IsNullNodeId => _identifier == null || _identifier is uint u && u == 0 || _identifier is string s && s.Length == 0;

        public static bool IsNull(NodeId nodeId) => nodeId is null || nodeId.IsNullNodeId;

        [DataMember(Name = "Identifier", Order = 1)]
        private string IdentifierText
        {
            get => ToString();
            set
            {
                var parsed = Parse(value);
                Set(parsed._namespaceIndex, parsed._idType, parsed._identifier);
            }
        }

        private void Set(ushort namespaceIndex, IdType idType, object identifier)
        {
            _namespaceIndex = namespaceIndex;
            _idType = idType;
            _identifier = identifier;
        }

        /// <summary>Parses "i=85", "ns=2;s=Demo.Counter", "ns=1;g=...", "ns=1;b=base64"; a bare number is numeric.</summary>
        public static NodeId Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new NodeId();
            }
            ushort ns = 0;
            var rest = text;
            if (rest.StartsWith("ns=", StringComparison.Ordinal))
            {
                var semicolon = rest.IndexOf(';');
                if (semicolon < 0)
                {
                    throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, $"Invalid NodeId ({text}).");
                }
                ns = ushort.Parse(rest.Substring(3, semicolon - 3), CultureInfo.InvariantCulture);
                rest = rest.Substring(semicolon + 1);
            }
            if (rest.Length >= 2 && rest[1] == '=')
            {
                var value = rest.Substring(2);
                switch (rest[0])
                {
                    case 'i':
                        if (uint.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out var number))
                        {
                            return new NodeId(number, ns);
                        }
                        break;
                    case 's':
                        return new NodeId(value, ns);
                    case 'g':
                        return new NodeId(Guid.Parse(value), ns);
                    case 'b':
                        return new NodeId(Convert.FromBase64String(value), ns);
                }
            }
            else if (uint.TryParse(rest, NumberStyles.None, CultureInfo.InvariantCulture, out var bare))
            {
                return new NodeId(bare, ns);
            }
            throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, $"Invalid NodeId ({text}).");
        }

        public static implicit operator NodeId(string text) => text == null ? null : Parse(text);

        public static implicit operator NodeId(uint value) => new NodeId(value);

        public static implicit operator NodeId(ExpandedNodeId value) => value?.InnerNodeId;

        public static bool operator ==(NodeId a, NodeId b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(NodeId a, NodeId b) => !(a == b);

        public override bool Equals(object obj)
        {
            if (obj is ExpandedNodeId expanded)
            {
                obj = expanded.InnerNodeId;
            }
            return obj is NodeId other && other._namespaceIndex == _namespaceIndex && other._idType == _idType && IdentifierEquals(other._identifier);
        }

        private bool IdentifierEquals(object other) => _identifier is byte[] bytes ? other is byte[] otherBytes && bytes.SequenceEqual(otherBytes) : Equals(_identifier, other);

        public override int GetHashCode() => _namespaceIndex ^ (_identifier is byte[] b ? Convert.ToBase64String(b) : _identifier)?.GetHashCode() ?? 0;

        /// <summary>
        /// Orders by the ordinal text form, so "i=100" sorts before "i=20". The SDK's NodeId
        /// compares the namespace index, then the id type, then the identifier value, which puts
        /// i=20 first.
        /// </summary>
        public int CompareTo(object obj) => string.CompareOrdinal(ToString(), obj?.ToString());

        public override string ToString()
        {
            var prefix = _namespaceIndex == 0 ? string.Empty : $"ns={_namespaceIndex};";
            switch (_idType)
            {
                case IdType.String:
                    return $"{prefix}s={_identifier}";
                case IdType.Guid:
                    return $"{prefix}g={_identifier}";
                case IdType.Opaque:
                    return $"{prefix}b={Convert.ToBase64String((byte[])_identifier)}";
                default:
                    return $"{prefix}i={Convert.ToString(_identifier, CultureInfo.InvariantCulture)}";
            }
        }
    }

    /// <summary>A NodeId that may name its namespace by URI or sit on another server ("svr=1;nsu=urn:x;s=Name").</summary>
    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public class ExpandedNodeId
    {
        public ExpandedNodeId()
        {
            InnerNodeId = new NodeId();
        }

        public ExpandedNodeId(NodeId nodeId)
        {
            InnerNodeId = nodeId ?? new NodeId();
        }

        public ExpandedNodeId(NodeId nodeId, string namespaceUri, uint serverIndex = 0) : this(nodeId)
        {
            NamespaceUri = namespaceUri;
            ServerIndex = serverIndex;
        }

        internal NodeId InnerNodeId { get; private set; }

        public string NamespaceUri { get; private set; }

        public uint ServerIndex { get; private set; }

        public bool IsAbsolute => NamespaceUri != null || ServerIndex > 0;

        public ushort NamespaceIndex => InnerNodeId.NamespaceIndex;

        public IdType IdType => InnerNodeId.IdType;

        public object Identifier => InnerNodeId.Identifier;

        public static bool IsNull(ExpandedNodeId nodeId) => nodeId is null || nodeId.InnerNodeId.IsNullNodeId;

        [DataMember(Name = "Identifier", Order = 1)]
        private string IdentifierText
        {
            get => ToString();
            set
            {
                var parsed = Parse(value);
                InnerNodeId = parsed.InnerNodeId;
                NamespaceUri = parsed.NamespaceUri;
                ServerIndex = parsed.ServerIndex;
            }
        }

        public static ExpandedNodeId Parse(string text)
        {
            var result = new ExpandedNodeId();
            var rest = text ?? string.Empty;
            if (rest.StartsWith("svr=", StringComparison.Ordinal))
            {
                var semicolon = rest.IndexOf(';');
                result.ServerIndex = uint.Parse(rest.Substring(4, semicolon - 4), CultureInfo.InvariantCulture);
                rest = rest.Substring(semicolon + 1);
            }
            if (rest.StartsWith("nsu=", StringComparison.Ordinal))
            {
                var semicolon = rest.IndexOf(';');
                result.NamespaceUri = Uri.UnescapeDataString(rest.Substring(4, semicolon - 4));
                rest = rest.Substring(semicolon + 1);
            }
            result.InnerNodeId = NodeId.Parse(rest);
            return result;
        }

        public static implicit operator ExpandedNodeId(NodeId nodeId) => nodeId == null ? null : new ExpandedNodeId(nodeId);

        public static implicit operator ExpandedNodeId(uint value) => new ExpandedNodeId(new NodeId(value));

        public static bool operator ==(ExpandedNodeId a, ExpandedNodeId b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(ExpandedNodeId a, ExpandedNodeId b) => !(a == b);

        public override bool Equals(object obj)
        {
            switch (obj)
            {
                case ExpandedNodeId other:
                    return other.NamespaceUri == NamespaceUri && other.ServerIndex == ServerIndex && other.InnerNodeId == InnerNodeId;
                case NodeId nodeId:
                    return !IsAbsolute && InnerNodeId == nodeId;
                default:
                    return false;
            }
        }

        public override int GetHashCode() => InnerNodeId.GetHashCode();

        public override string ToString()
        {
            var text = InnerNodeId.ToString();
            if (NamespaceUri != null)
            {
                text = "nsu=" + Uri.EscapeDataString(NamespaceUri) + ";" + (text.StartsWith("ns=", StringComparison.Ordinal) ? text.Substring(text.IndexOf(';') + 1) : text);
            }
            return ServerIndex > 0 ? $"svr={ServerIndex};{text}" : text;
        }
    }

    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public class QualifiedName
    {
        public QualifiedName()
        {
        }

        public QualifiedName(string name, ushort namespaceIndex = 0)
        {
            Name = name;
            NamespaceIndex = namespaceIndex;
        }

        [DataMember(Order = 1)]
        public ushort NamespaceIndex { get; private set; }

        [DataMember(Order = 2)]
        public string Name { get; private set; }

        public static bool IsNull(QualifiedName value) => value == null || string.IsNullOrEmpty(value.Name);

        public static implicit operator QualifiedName(string name) => new QualifiedName(name);

        public override bool Equals(object obj) => obj is QualifiedName other && other.NamespaceIndex == NamespaceIndex && other.Name == Name;

        public override int GetHashCode() => (Name ?? string.Empty).GetHashCode() ^ NamespaceIndex;

        public override string ToString() => NamespaceIndex == 0 ? Name : $"{NamespaceIndex}:{Name}";
    }

    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public class LocalizedText
    {
        public LocalizedText()
        {
        }

        public LocalizedText(string text) : this(null, text)
        {
        }

        public LocalizedText(string locale, string text)
        {
            Locale = locale;
            Text = text;
        }

        [DataMember(Order = 1)]
        public string Locale { get; private set; }

        [DataMember(Order = 2)]
        public string Text { get; private set; }

        public static bool IsNullOrEmpty(LocalizedText value) => value == null || string.IsNullOrEmpty(value.Text);

        public static implicit operator LocalizedText(string text) => new LocalizedText(text);

        public override bool Equals(object obj) => obj is LocalizedText other && other.Text == Text && other.Locale == Locale;

        public override int GetHashCode() => (Text ?? string.Empty).GetHashCode();

        public override string ToString() => Text;
    }

    public enum LimitBits
    {
        None = 0,
        Low = 0x100,
        High = 0x200,
        Constant = 0x300
    }

    [Flags]
    public enum AggregateBits
    {
        Raw = 0,
        Calculated = 1,
        Interpolated = 2,
        DataSourceMask = 3,
        Partial = 4,
        ExtraData = 8,
        MultipleValues = 16
    }

    /// <summary>A 32-bit status code: severity and sub code in the high word, info bits in the low word.</summary>
    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public struct StatusCode
    {
        public StatusCode(uint code)
        {
            Code = code;
        }

        [DataMember]
        public uint Code { get; private set; }

        public uint CodeBits => Code & 0xFFFF0000;

        public uint SubCode => Code & 0x0FFF0000;

        public uint FlagBits => Code & 0x3FF;

        public LimitBits LimitBits => (LimitBits)(Code & 0x300);

        public bool SemanticsChanged => (Code & 0x4000) != 0;

        public bool StructureChanged => (Code & 0x8000) != 0;

        public bool HasDataValueInfo => (Code & 0x400) != 0;

        public bool Overflow => (Code & 0x80) != 0;

        public AggregateBits AggregateBits => (AggregateBits)(Code & 0x1F);

        public static bool IsGood(StatusCode code) => (code.Code & 0xC0000000) == 0;

        public static bool IsBad(StatusCode code) => (code.Code & 0x80000000) != 0;

        public static bool IsUncertain(StatusCode code) => (code.Code & 0x40000000) != 0;

        public static bool IsNotBad(StatusCode code) => !IsBad(code);

        public static implicit operator StatusCode(uint code) => new StatusCode(code);

        public static explicit operator uint(StatusCode code) => code.Code;

        public static bool operator ==(StatusCode a, StatusCode b) => a.Code == b.Code;

        public static bool operator !=(StatusCode a, StatusCode b) => a.Code != b.Code;

        public static bool operator ==(StatusCode a, uint b) => a.Code == b;

        public static bool operator !=(StatusCode a, uint b) => a.Code != b;

        public override bool Equals(object obj) => obj is StatusCode other && other.Code == Code || obj is uint code && code == Code;

        public override int GetHashCode() => Code.GetHashCode();

        /// <summary>The symbolic name of the code bits (e.g. "BadNodeIdUnknown"), with the info bits in brackets when set.</summary>
        public override string ToString()
        {
            var name = StatusCodes.GetBrowseName(CodeBits) ?? string.Format(CultureInfo.InvariantCulture, "0x{0:X8}", CodeBits);
            return FlagBits == 0 ? name : string.Format(CultureInfo.InvariantCulture, "{0} [{1:X4}]", name, FlagBits);
        }
    }

    /// <summary>The status codes the stand-in uses (values from the OPC UA specification).</summary>
    public static class StatusCodes
    {
        public const uint Good = 0x00000000;
        public const uint Uncertain = 0x40000000;
        public const uint Bad = 0x80000000;
        public const uint BadUnexpectedError = 0x80010000;
        public const uint BadInternalError = 0x80020000;
        public const uint BadCommunicationError = 0x80050000;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadServiceUnsupported = 0x800B0000;
        public const uint BadNothingToDo = 0x800F0000;
        public const uint BadUserAccessDenied = 0x801F0000;
        public const uint BadIdentityTokenInvalid = 0x80200000;
        public const uint BadIdentityTokenRejected = 0x80210000;
        public const uint BadSessionIdInvalid = 0x80250000;
        public const uint BadSessionClosed = 0x80260000;
        public const uint BadConfigurationError = 0x80890000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadAttributeIdInvalid = 0x80350000;
        public const uint BadNotReadable = 0x803A0000;
        public const uint BadNotWritable = 0x803B0000;
        public const uint BadNotSupported = 0x803D0000;
        public const uint BadHistoryOperationInvalid = 0x80710000;
        public const uint BadHistoryOperationUnsupported = 0x80720000;
        public const uint BadTypeMismatch = 0x80740000;
        public const uint BadMethodInvalid = 0x80750000;
        public const uint BadArgumentsMissing = 0x80760000;
        public const uint BadTooManyArguments = 0x80E50000;
        public const uint BadAggregateNotSupported = 0x80D50000;
        public const uint BadNotConnected = 0x808A0000;
        public const uint BadNoData = 0x809B0000;
        public const uint BadTcpEndpointUrlInvalid = 0x80830000;
        public const uint BadInvalidArgument = 0x80AB0000;
        public const uint BadSecurityPolicyRejected = 0x80550000;
        public const uint BadCertificateHostNameInvalid = 0x80160000;
        public const uint BadBrowseDirectionInvalid = 0x804D0000;

        private static readonly Dictionary<uint, string> Names = typeof(StatusCodes).GetFields()
            .Where(f => f.IsLiteral)
            .ToDictionary(f => (uint)f.GetRawConstantValue(), f => f.Name);

        /// <summary>
        /// Only the codes declared in this stub have a name here. Any other code gives null, and
        /// StatusCode.ToString then shows it as hex. The SDK's StatusCodes class declares far more
        /// codes, so many codes that are named there come out as hex in this stub.
        /// </summary>
        public static string GetBrowseName(uint code) => Names.TryGetValue(code, out var name) ? name : null;
    }

    public class ServiceResultException : Exception
    {
        public ServiceResultException(uint statusCode) : this(statusCode, null)
        {
        }

        public ServiceResultException(StatusCode statusCode) : this(statusCode.Code, null)
        {
        }

        public ServiceResultException(uint statusCode, string message)
            : base(message ?? new StatusCode(statusCode).ToString())
        {
            StatusCode = statusCode;
        }

        public uint StatusCode { get; }
    }

    public enum BuiltInType
    {
        Null = 0,
        Boolean = 1,
        SByte = 2,
        Byte = 3,
        Int16 = 4,
        UInt16 = 5,
        Int32 = 6,
        UInt32 = 7,
        Int64 = 8,
        UInt64 = 9,
        Float = 10,
        Double = 11,
        String = 12,
        DateTime = 13,
        Guid = 14,
        ByteString = 15,
        XmlElement = 16,
        NodeId = 17,
        ExpandedNodeId = 18,
        StatusCode = 19,
        QualifiedName = 20,
        LocalizedText = 21,
        ExtensionObject = 22,
        DataValue = 23,
        Variant = 24,
        DiagnosticInfo = 25,
        Number = 26,
        Integer = 27,
        UInteger = 28,
        Enumeration = 29
    }

    /// <summary>The built-in type and value rank (-1 scalar, 1 one-dimensional array) of a value.</summary>
    public class TypeInfo
    {
        public TypeInfo(BuiltInType builtInType, int valueRank)
        {
            BuiltInType = builtInType;
            ValueRank = valueRank;
        }

        public BuiltInType BuiltInType { get; }

        public int ValueRank { get; }

        public static readonly TypeInfo Unknown = new TypeInfo(BuiltInType.Null, -1);

        public static TypeInfo Construct(object value)
        {
            if (value == null)
            {
                return Unknown;
            }
            if (value is byte[])
            {
                return new TypeInfo(BuiltInType.ByteString, -1);
            }
            if (value is Array array)
            {
                return new TypeInfo(GetBuiltInType(array.GetType().GetElementType()), array.Rank);
            }
            return new TypeInfo(GetBuiltInType(value.GetType()), -1);
        }

        public static BuiltInType GetBuiltInType(Type type)
        {
            if (type.IsEnum)
            {
                return BuiltInType.Enumeration;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return BuiltInType.Boolean;
                case TypeCode.SByte: return BuiltInType.SByte;
                case TypeCode.Byte: return BuiltInType.Byte;
                case TypeCode.Int16: return BuiltInType.Int16;
                case TypeCode.UInt16: return BuiltInType.UInt16;
                case TypeCode.Int32: return BuiltInType.Int32;
                case TypeCode.UInt32: return BuiltInType.UInt32;
                case TypeCode.Int64: return BuiltInType.Int64;
                case TypeCode.UInt64: return BuiltInType.UInt64;
                case TypeCode.Single: return BuiltInType.Float;
                case TypeCode.Double: return BuiltInType.Double;
                case TypeCode.String: return BuiltInType.String;
                case TypeCode.DateTime: return BuiltInType.DateTime;
            }
            if (type == typeof(Guid)) return BuiltInType.Guid;
            if (type == typeof(byte[])) return BuiltInType.ByteString;
            if (type == typeof(System.Xml.XmlElement)) return BuiltInType.XmlElement;
            if (type == typeof(NodeId)) return BuiltInType.NodeId;
            if (type == typeof(ExpandedNodeId)) return BuiltInType.ExpandedNodeId;
            if (type == typeof(StatusCode)) return BuiltInType.StatusCode;
            if (type == typeof(QualifiedName)) return BuiltInType.QualifiedName;
            if (type == typeof(LocalizedText)) return BuiltInType.LocalizedText;
            if (type == typeof(ExtensionObject) || typeof(IEncodeable).IsAssignableFrom(type)) return BuiltInType.ExtensionObject;
            if (type == typeof(DataValue)) return BuiltInType.DataValue;
            if (type == typeof(DiagnosticInfo)) return BuiltInType.DiagnosticInfo;
            return type == typeof(object) ? BuiltInType.Variant : BuiltInType.Null;
        }
    }

    /// <summary>A value with its status and timestamps.</summary>
    [DataContract(Namespace = Namespaces.OpcUaXsd)]
    public class DataValue
    {
        public DataValue()
        {
        }

        public DataValue(object value, StatusCode statusCode = default, DateTime sourceTimestamp = default, DateTime serverTimestamp = default)
        {
            Value = value;
            StatusCode = statusCode;
            SourceTimestamp = sourceTimestamp;
            ServerTimestamp = serverTimestamp;
        }

        public DataValue(StatusCode statusCode)
        {
            StatusCode = statusCode;
        }

        public object Value { get; set; }

        public StatusCode StatusCode { get; set; }

        public DateTime SourceTimestamp { get; set; }

        public ushort SourcePicoseconds { get; set; }

        public DateTime ServerTimestamp { get; set; }

        public ushort ServerPicoseconds { get; set; }

        public override string ToString() => Utils.Format("{0}", Value);
    }

    /// <summary>Carries a structured value (an IEncodeable body).</summary>
    public class ExtensionObject
    {
        public ExtensionObject()
        {
        }

        public ExtensionObject(object body)
        {
            Body = body;
        }

        public ExpandedNodeId TypeId { get; set; } = new ExpandedNodeId();

        public object Body { get; set; }

        public static IEncodeable ToEncodeable(ExtensionObject extension) => extension?.Body as IEncodeable;

        public override string ToString() => Utils.Format("{0}", Body);
    }

    public class DiagnosticInfo
    {
        public int SymbolicId { get; set; } = -1;

        public int LocalizedText { get; set; } = -1;

        public string AdditionalInfo { get; set; }

        public StatusCode InnerStatusCode { get; set; }
    }

    [Flags]
    public enum NodeClass
    {
        Unspecified = 0,
        Object = 1,
        Variable = 2,
        Method = 4,
        ObjectType = 8,
        VariableType = 16,
        ReferenceType = 32,
        DataType = 64,
        View = 128
    }

    public enum BrowseDirection
    {
        Forward = 0,
        Inverse = 1,
        Both = 2,
        Invalid = 3
    }

    [Flags]
    public enum BrowseResultMask
    {
        None = 0,
        ReferenceTypeId = 1,
        IsForward = 2,
        NodeClass = 4,
        BrowseName = 8,
        DisplayName = 16,
        TypeDefinition = 32,
        All = 63,
        ReferenceTypeInfo = 3,
        TargetInfo = 60
    }

    public enum TimestampsToReturn
    {
        Source = 0,
        Server = 1,
        Both = 2,
        Neither = 3,
        Invalid = 4
    }

    public enum HistoryUpdateType
    {
        Insert = 1,
        Replace = 2,
        Update = 3,
        Delete = 4
    }

    /// <summary>The attribute ids and their names and data types.</summary>
    public static class Attributes
    {
        public const uint NodeId = 1;
        public const uint NodeClass = 2;
        public const uint BrowseName = 3;
        public const uint DisplayName = 4;
        public const uint Description = 5;
        public const uint WriteMask = 6;
        public const uint UserWriteMask = 7;
        public const uint IsAbstract = 8;
        public const uint Symmetric = 9;
        public const uint InverseName = 10;
        public const uint ContainsNoLoops = 11;
        public const uint EventNotifier = 12;
        public const uint Value = 13;
        public const uint DataType = 14;
        public const uint ValueRank = 15;
        public const uint ArrayDimensions = 16;
        public const uint AccessLevel = 17;
        public const uint UserAccessLevel = 18;
        public const uint MinimumSamplingInterval = 19;
        public const uint Historizing = 20;
        public const uint Executable = 21;
        public const uint UserExecutable = 22;
        public const uint DataTypeDefinition = 23;
        public const uint RolePermissions = 24;
        public const uint UserRolePermissions = 25;
        public const uint AccessRestrictions = 26;
        public const uint AccessLevelEx = 27;

        private static readonly Dictionary<uint, string> Names = typeof(Attributes).GetFields()
            .Where(f => f.IsLiteral)
            .ToDictionary(f => (uint)f.GetRawConstantValue(), f => f.Name);

        public static bool IsValid(uint attributeId) => Names.ContainsKey(attributeId);

        public static string GetBrowseName(uint attributeId) => Names.TryGetValue(attributeId, out var name) ? name : string.Empty;

        public static BuiltInType GetBuiltInType(uint attributeId)
        {
            switch (attributeId)
            {
                case NodeId:
                case DataType: return BuiltInType.NodeId;
                case NodeClass:
                case ValueRank: return BuiltInType.Int32;
                case BrowseName: return BuiltInType.QualifiedName;
                case DisplayName:
                case Description:
                case InverseName: return BuiltInType.LocalizedText;
                case WriteMask:
                case UserWriteMask:
                case ArrayDimensions:
                case AccessLevelEx: return BuiltInType.UInt32;
                case IsAbstract:
                case Symmetric:
                case ContainsNoLoops:
                case Historizing:
                case Executable:
                case UserExecutable: return BuiltInType.Boolean;
                case EventNotifier:
                case AccessLevel:
                case UserAccessLevel: return BuiltInType.Byte;
                case MinimumSamplingInterval: return BuiltInType.Double;
                case AccessRestrictions: return BuiltInType.UInt16;
                case DataTypeDefinition:
                case RolePermissions:
                case UserRolePermissions: return BuiltInType.ExtensionObject;
                default: return BuiltInType.Variant;
            }
        }

        public static NodeId GetDataTypeId(uint attributeId)
        {
            switch (attributeId)
            {
                case NodeClass: return DataTypeIds.NodeClass;
                case DataTypeDefinition: return DataTypeIds.Structure;
                case Value: return DataTypeIds.BaseDataType;
                default: return new NodeId((uint)GetBuiltInType(attributeId));
            }
        }
    }

    public static class AccessLevels
    {
        public const byte None = 0;
        public const byte CurrentRead = 1;
        public const byte CurrentWrite = 2;
        public const byte CurrentReadOrWrite = 3;
        public const byte HistoryRead = 4;
        public const byte HistoryWrite = 8;
        public const byte HistoryReadOrWrite = 12;
        public const byte SemanticChange = 16;
        public const byte StatusWrite = 32;
        public const byte TimestampWrite = 64;
    }

    /// <summary>
    /// Holds only a handful of the well-known object ids; the SDK's ObjectIds declares many more,
    /// and any id not listed here cannot be referenced through this stub.
    /// </summary>
    public static class ObjectIds
    {
        public static readonly NodeId RootFolder = new NodeId(84);
        public static readonly NodeId ObjectsFolder = new NodeId(85);
        public static readonly NodeId TypesFolder = new NodeId(86);
        public static readonly NodeId ViewsFolder = new NodeId(87);
        public static readonly NodeId ObjectTypesFolder = new NodeId(88);
        public static readonly NodeId VariableTypesFolder = new NodeId(89);
        public static readonly NodeId DataTypesFolder = new NodeId(90);
        public static readonly NodeId ReferenceTypesFolder = new NodeId(91);
        public static readonly NodeId Server = new NodeId(2253);
        public static readonly NodeId Server_ServerCapabilities = new NodeId(2268);
        public static readonly NodeId Server_ServerCapabilities_AggregateFunctions = new NodeId(2997);
        public static readonly NodeId AggregateFunction_Interpolative = new NodeId(2341);
        public static readonly NodeId AggregateFunction_Average = new NodeId(2342);
        public static readonly NodeId AggregateFunction_TimeAverage = new NodeId(2343);
        public static readonly NodeId AggregateFunction_Total = new NodeId(2344);
        public static readonly NodeId AggregateFunction_Minimum = new NodeId(2346);
        public static readonly NodeId AggregateFunction_Maximum = new NodeId(2347);
        public static readonly NodeId AggregateFunction_Count = new NodeId(2352);
    }

    public static class ObjectTypeIds
    {
        public static readonly NodeId BaseObjectType = new NodeId(58);
        public static readonly NodeId FolderType = new NodeId(61);
        public static readonly NodeId ServerType = new NodeId(2004);
        public static readonly NodeId ServerCapabilitiesType = new NodeId(2013);
        public static readonly NodeId AggregateFunctionType = new NodeId(2340);
    }

    public static class VariableTypeIds
    {
        public static readonly NodeId BaseDataVariableType = new NodeId(63);
        public static readonly NodeId PropertyType = new NodeId(68);
    }

    public static class ReferenceTypeIds
    {
        public static readonly NodeId References = new NodeId(31);
        public static readonly NodeId NonHierarchicalReferences = new NodeId(32);
        public static readonly NodeId HierarchicalReferences = new NodeId(33);
        public static readonly NodeId HasChild = new NodeId(34);
        public static readonly NodeId Organizes = new NodeId(35);
        public static readonly NodeId HasModellingRule = new NodeId(37);
        public static readonly NodeId HasTypeDefinition = new NodeId(40);
        public static readonly NodeId Aggregates = new NodeId(44);
        public static readonly NodeId HasSubtype = new NodeId(45);
        public static readonly NodeId HasProperty = new NodeId(46);
        public static readonly NodeId HasComponent = new NodeId(47);
    }

    /// <summary>
    /// Declares just four data type ids, where the SDK's DataTypeIds covers every standard data
    /// type.
    /// </summary>
    public static class DataTypeIds
    {
        public static readonly NodeId Structure = new NodeId(DataTypes.Structure);
        public static readonly NodeId BaseDataType = new NodeId(DataTypes.BaseDataType);
        public static readonly NodeId NodeClass = new NodeId(DataTypes.NodeClass);
        public static readonly NodeId Argument = new NodeId(DataTypes.Argument);
    }

    public static partial class Utils
    {
        /// <summary>string.Format with the invariant culture; arrays show as {a|b|c}, byte strings as hex.</summary>
        public static string Format(string text, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, text, args.Select(FormatValue).ToArray());
        }

        private static object FormatValue(object value)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case byte[] bytes:
                    return BitConverter.ToString(bytes).Replace("-", string.Empty);
                case string _:
                    return value;
                case IEnumerable items when value is Array:
                    return "{" + string.Join("|", items.Cast<object>().Select(i => Convert.ToString(FormatValue(i), CultureInfo.InvariantCulture))) + "}";
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }
    }

    public class NodeIdCollection : List<NodeId>
    {
        public NodeIdCollection() { }
        public NodeIdCollection(IEnumerable<NodeId> items) : base(items) { }
    }

    public class DataValueCollection : List<DataValue>
    {
        public DataValueCollection() { }
        public DataValueCollection(IEnumerable<DataValue> items) : base(items) { }
    }

    public class StatusCodeCollection : List<StatusCode>
    {
        public StatusCodeCollection() { }
        public StatusCodeCollection(IEnumerable<StatusCode> items) : base(items) { }
    }

    public class DiagnosticInfoCollection : List<DiagnosticInfo>
    {
        public DiagnosticInfoCollection() { }
        public DiagnosticInfoCollection(IEnumerable<DiagnosticInfo> items) : base(items) { }
    }

    public class DateTimeCollection : List<DateTime>
    {
        public DateTimeCollection() { }
        public DateTimeCollection(IEnumerable<DateTime> items) : base(items) { }
    }

    /// <summary>
    /// Holds plain objects in this stub; the SDK's VariantCollection is a list of Variant structs,
    /// so values added here keep no separate type information.
    /// </summary>
    public class VariantCollection : List<object>
    {
        public VariantCollection() { }
        public VariantCollection(IEnumerable<object> items) : base(items) { }
    }
}
