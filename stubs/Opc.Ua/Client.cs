// Stand-in for the OPC UA .NET SDK (Opc.Ua.Client): sessions, endpoint selection, response checks and the node
// cache. A session talks to the in-process server stand-in (Opc.Ua.Server.InMemoryServer) registered under the
// endpoint URL; no bytes go over the network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Opc.Ua.Client;
using Opc.Ua.Server;

namespace Opc.Ua
{
    public class ViewDescription : IEncodeable
    {
        public NodeId ViewId { get; set; }
    }

    public class BrowseResult : IEncodeable
    {
        public StatusCode StatusCode { get; set; }

        public byte[] ContinuationPoint { get; set; }

        public ReferenceDescriptionCollection References { get; set; } = new ReferenceDescriptionCollection();
    }

    public class BrowseResultCollection : List<BrowseResult>
    {
        public BrowseResultCollection() { }
        public BrowseResultCollection(IEnumerable<BrowseResult> items) : base(items) { }
    }

    /// <summary>The standard reference type hierarchy (HasSubtype between the reference types).</summary>
    public class TypeTable : ITypeTable
    {
        private static readonly Dictionary<uint, uint> SuperTypes = new Dictionary<uint, uint>
        {
            { 32, 31 }, { 33, 31 }, { 34, 33 }, { 35, 33 }, { 36, 33 }, { 44, 34 }, { 45, 34 }, { 46, 44 }, { 47, 44 }, { 49, 47 },
            { 37, 32 }, { 38, 32 }, { 39, 32 }, { 40, 32 }, { 41, 32 }, { 48, 36 }, { 3065, 41 }
        };

        public bool IsTypeOf(NodeId subTypeId, NodeId superTypeId)
        {
            if (subTypeId == superTypeId)
            {
                return true;
            }
            if (subTypeId?.IdType != IdType.Numeric || subTypeId.NamespaceIndex != 0)
            {
                return false;
            }
            var current = (uint)subTypeId.Identifier;
            while (SuperTypes.TryGetValue(current, out current))
            {
                if (superTypeId == new NodeId(current))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static partial class Utils
    {
        /// <summary>Browses each description and returns all references found; a failed browse throws when throwOnError.</summary>
        public static ReferenceDescriptionCollection Browse(ISession session, BrowseDescriptionCollection nodesToBrowse, bool throwOnError)
        {
            var references = new ReferenceDescriptionCollection();
            session.Browse(null, null, 0, nodesToBrowse, out var results, out _);
            ClientBase.ValidateResponse(results, nodesToBrowse);
            foreach (var result in results)
            {
                if (StatusCode.IsBad(result.StatusCode))
                {
                    if (throwOnError)
                    {
                        throw new ServiceResultException(result.StatusCode);
                    }
                    continue;
                }
                references.AddRange(result.References);
            }
            return references;
        }
    }
}

namespace Opc.Ua.Client
{
    public interface INodeCache
    {
        INode Find(ExpandedNodeId nodeId);

        string GetDisplayText(INode node);
    }

    public interface ISession : IDisposable
    {
        string SessionName { get; }

        bool Connected { get; }

        ConfiguredEndpoint ConfiguredEndpoint { get; }

        IUserIdentity Identity { get; }

        INodeCache NodeCache { get; }

        ITypeTable TypeTree { get; }

        void Reconnect();

        void Close();

        ResponseHeader Read(RequestHeader requestHeader, double maxAge, TimestampsToReturn timestampsToReturn, ReadValueIdCollection nodesToRead, out DataValueCollection results, out DiagnosticInfoCollection diagnosticInfos);

        DataValue ReadValue(NodeId nodeId);

        ResponseHeader Write(RequestHeader requestHeader, WriteValueCollection nodesToWrite, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos);

        ResponseHeader Browse(RequestHeader requestHeader, ViewDescription view, uint requestedMaxReferencesPerNode, BrowseDescriptionCollection nodesToBrowse, out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos);

        IList<object> Call(NodeId objectId, NodeId methodId, params object[] args);

        ResponseHeader HistoryRead(RequestHeader requestHeader, ExtensionObject historyReadDetails, TimestampsToReturn timestampsToReturn, bool releaseContinuationPoints, HistoryReadValueIdCollection nodesToRead, out HistoryReadResultCollection results, out DiagnosticInfoCollection diagnosticInfos);
    }

    /// <summary>A session with the server stand-in registered under the endpoint URL.</summary>
    public class Session : ISession
    {
        private readonly NodeCache _nodeCache;
        private InMemoryServer.ServerSession _serverSession;

        private Session(ConfiguredEndpoint endpoint, string sessionName, uint sessionTimeout, IUserIdentity identity, bool checkDomain)
        {
            ConfiguredEndpoint = endpoint;
            SessionName = sessionName;
            SessionTimeout = sessionTimeout;
            Identity = identity ?? new UserIdentity();
            CheckDomain = checkDomain;
            _nodeCache = new NodeCache(this);
        }

        public string SessionName { get; }

        public uint SessionTimeout { get; }

        public bool CheckDomain { get; }

        public ConfiguredEndpoint ConfiguredEndpoint { get; }

        public IUserIdentity Identity { get; }

        public INodeCache NodeCache => _nodeCache;

        public ITypeTable TypeTree { get; } = new TypeTable();

        public bool Connected => _serverSession != null && _serverSession.IsActive;

        public static Task<Session> Create(ApplicationConfiguration configuration, ConfiguredEndpoint endpoint, bool updateBeforeConnect, bool checkDomain, string sessionName, uint sessionTimeout, IUserIdentity identity, IList<string> preferredLocales)
        {
            if (endpoint?.Description == null)
            {
                throw new ArgumentNullException(nameof(endpoint));
            }
            if (updateBeforeConnect)
            {
                var current = CoreClientUtils.SelectEndpoint(endpoint.Description.EndpointUrl, endpoint.Description.SecurityMode != MessageSecurityMode.None, endpoint.Configuration.OperationTimeout);
                endpoint = new ConfiguredEndpoint(null, current, endpoint.Configuration);
            }
            var session = new Session(endpoint, sessionName, sessionTimeout, identity, checkDomain);
            session.Open();
            Utils.Trace("Session {0} created on {1} ({2}).", sessionName, endpoint.Description.EndpointUrl, endpoint.Description.SecurityMode);
            return Task.FromResult(session);
        }

        private void Open()
        {
            var server = InMemoryServer.Find(ConfiguredEndpoint.Description.EndpointUrl);
            _serverSession = server.ActivateSession(ConfiguredEndpoint.Description, Identity, SessionName, SessionTimeout, CheckDomain);
        }

        /// <summary>Opens the session again with the same endpoint, name and identity.</summary>
        public void Reconnect()
        {
            _serverSession?.Close();
            Open();
        }

        public void Close()
        {
            _serverSession?.Close();
        }

        public void Dispose()
        {
            Close();
        }

        internal InMemoryServer.ServerSession Active
        {
            get
            {
                if (!Connected)
                {
                    throw new ServiceResultException(StatusCodes.BadSessionClosed, "The session is not connected.");
                }
                _serverSession.Touch();
                return _serverSession;
            }
        }

        private static ResponseHeader Header() => new ResponseHeader { Timestamp = DateTime.UtcNow, ServiceResult = StatusCodes.Good };

        /// <summary>
        /// maxAge and requestHeader are ignored in this stub; the SDK sends both to the server,
        /// where maxAge lets a cached value of that age be returned.
        /// </summary>
        public ResponseHeader Read(RequestHeader requestHeader, double maxAge, TimestampsToReturn timestampsToReturn, ReadValueIdCollection nodesToRead, out DataValueCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            var session = Active;
            results = new DataValueCollection(nodesToRead.Select(n => session.Server.Read(n.NodeId, n.AttributeId, timestampsToReturn)));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Header();
        }

        public DataValue ReadValue(NodeId nodeId)
        {
            Read(null, 0, TimestampsToReturn.Both, new ReadValueIdCollection { new ReadValueId { NodeId = nodeId, AttributeId = Attributes.Value } }, out var values, out _);
            if (StatusCode.IsBad(values[0].StatusCode))
            {
                throw new ServiceResultException(values[0].StatusCode);
            }
            return values[0];
        }

        public ResponseHeader Write(RequestHeader requestHeader, WriteValueCollection nodesToWrite, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            var session = Active;
            results = new StatusCodeCollection(nodesToWrite.Select(w => session.Server.Write(session, w)));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Header();
        }

        /// <summary>
        /// view and requestedMaxReferencesPerNode are ignored here. The SDK sends them to the
        /// server, so a server may cap the references per node and return continuation points; in
        /// this stub each browse is answered in full.
        /// </summary>
        public ResponseHeader Browse(RequestHeader requestHeader, ViewDescription view, uint requestedMaxReferencesPerNode, BrowseDescriptionCollection nodesToBrowse, out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            var session = Active;
            results = new BrowseResultCollection(nodesToBrowse.Select(session.Server.Browse));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Header();
        }

        public IList<object> Call(NodeId objectId, NodeId methodId, params object[] args)
        {
            return Active.Server.Call(objectId, methodId, args ?? new object[0]);
        }

        /// <summary>
        /// releaseContinuationPoints and timestampsToReturn are ignored in this stub, while the SDK
        /// passes both to the server with the request.
        /// </summary>
        public ResponseHeader HistoryRead(RequestHeader requestHeader, ExtensionObject historyReadDetails, TimestampsToReturn timestampsToReturn, bool releaseContinuationPoints, HistoryReadValueIdCollection nodesToRead, out HistoryReadResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            var session = Active;
            var details = historyReadDetails?.Body as HistoryReadDetails;
            results = new HistoryReadResultCollection(nodesToRead.Select(n => session.Server.HistoryRead(details, n.NodeId)));
            diagnosticInfos = new DiagnosticInfoCollection();
            return Header();
        }
    }

    /// <summary>Nodes read from the server on first use and kept for the session.</summary>
    public class NodeCache : INodeCache
    {
        private readonly Session _session;
        private readonly Dictionary<ExpandedNodeId, Node> _nodes = new Dictionary<ExpandedNodeId, Node>();

        public NodeCache(Session session)
        {
            _session = session;
        }

        public INode Find(ExpandedNodeId nodeId)
        {
            if (ExpandedNodeId.IsNull(nodeId) || nodeId.IsAbsolute)
            {
                return null;
            }
            lock (_nodes)
            {
                if (_nodes.TryGetValue(nodeId, out var cached))
                {
                    return cached;
                }
                var server = _session.Active.Server;
                var id = (NodeId)nodeId;
                var nodeClass = server.Read(id, Attributes.NodeClass, TimestampsToReturn.Neither);
                if (StatusCode.IsBad(nodeClass.StatusCode))
                {
                    return null;
                }
                var node = new Node
                {
                    NodeId = id,
                    NodeClass = (NodeClass)nodeClass.Value,
                    BrowseName = server.Read(id, Attributes.BrowseName, TimestampsToReturn.Neither).Value as QualifiedName,
                    DisplayName = server.Read(id, Attributes.DisplayName, TimestampsToReturn.Neither).Value as LocalizedText,
                    Description = server.Read(id, Attributes.Description, TimestampsToReturn.Neither).Value as LocalizedText
                };
                var all = server.Browse(new BrowseDescription { NodeId = id, BrowseDirection = BrowseDirection.Both, ReferenceTypeId = ReferenceTypeIds.References, IncludeSubtypes = true, ResultMask = (uint)BrowseResultMask.All });
                foreach (var reference in all.References)
                {
                    node.References.Add(new ReferenceNode(reference.ReferenceTypeId, !reference.IsForward, reference.NodeId));
                    if (reference.IsForward && reference.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition)
                    {
                        node.TypeDefinitionId = reference.NodeId;
                    }
                }
                _nodes[nodeId] = node;
                return node;
            }
        }

        public string GetDisplayText(INode node) => node == null ? string.Empty : !LocalizedText.IsNullOrEmpty(node.DisplayName) ? node.DisplayName.Text : node.BrowseName?.Name;
    }

    public static class ClientBase
    {
        /// <summary>Throws when a service returned a different number of results than it was asked for.</summary>
        public static void ValidateResponse(IList response, IList request)
        {
            if (response == null || response.Count != request.Count)
            {
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "The server returned a list without the expected number of elements.");
            }
        }

        /// <summary>Diagnostics are optional: an empty list passes, otherwise it must match the request.</summary>
        public static void ValidateDiagnosticInfos(DiagnosticInfoCollection response, IList request)
        {
            if (response != null && response.Count != 0 && response.Count != request.Count)
            {
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "The server forgot to fill in the DiagnosticInfos array correctly.");
            }
        }
    }

    public static class CoreClientUtils
    {
        /// <summary>
        /// Asks the server at the URL for its endpoints and picks the most secure one when useSecurity, else one without
        /// security (the first endpoint when the server offers none without).
        /// </summary>
        public static EndpointDescription SelectEndpoint(string discoveryUrl, bool useSecurity, int operationTimeout = 15000)
        {
            // The operationTimeout argument is ignored here; the SDK uses it as the timeout of its
            // discovery request to the server.
            var endpoints = InMemoryServer.Find(discoveryUrl).GetEndpoints();
            var selected = useSecurity
                ? endpoints.OrderByDescending(e => e.SecurityLevel).First()
                : endpoints.FirstOrDefault(e => e.SecurityMode == MessageSecurityMode.None) ?? endpoints.First();
            return new EndpointDescription
            {
                EndpointUrl = discoveryUrl,
                Server = selected.Server,
                SecurityMode = selected.SecurityMode,
                SecurityPolicyUri = selected.SecurityPolicyUri,
                SecurityLevel = selected.SecurityLevel
            };
        }
    }
}
