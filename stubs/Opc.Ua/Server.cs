// Stand-in for an OPC UA server: an in-process address space (folders, objects, variables with values and history,
// methods) registered under its endpoint URL (e.g. opc.tcp://localhost:4840), which the client stand-in's sessions
// call directly. Serves Read, Write, Browse, Call and HistoryRead (raw, modified, processed, at time).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua.Server
{
    public class InMemoryServer : IDisposable
    {
        private static readonly ConcurrentDictionary<string, InMemoryServer> Servers = new ConcurrentDictionary<string, InMemoryServer>();
        private readonly Dictionary<NodeId, ServerNode> _nodes = new Dictionary<NodeId, ServerNode>();
        private readonly List<ServerSession> _sessions = new List<ServerSession>();
        private readonly TypeTable _typeTree = new TypeTable();

        private InMemoryServer(string endpointUrl)
        {
            EndpointUrl = endpointUrl;
            NamespaceUris.Add("http://opcfoundation.org/UA/");
            NamespaceUris.Add("urn:localhost:InMemoryServer");
            AddNode(null, null, new ServerNode(ObjectIds.RootFolder, NodeClass.Object, "Root") { TypeDefinition = ObjectTypeIds.FolderType });
            AddFolder(ObjectIds.RootFolder, ObjectIds.ObjectsFolder, "Objects");
            AddFolder(ObjectIds.RootFolder, ObjectIds.TypesFolder, "Types");
            AddFolder(ObjectIds.RootFolder, ObjectIds.ViewsFolder, "Views");
            AddFolder(ObjectIds.TypesFolder, ObjectIds.ObjectTypesFolder, "ObjectTypes");
            AddFolder(ObjectIds.TypesFolder, ObjectIds.VariableTypesFolder, "VariableTypes");
            AddFolder(ObjectIds.TypesFolder, ObjectIds.DataTypesFolder, "DataTypes");
            AddFolder(ObjectIds.TypesFolder, ObjectIds.ReferenceTypesFolder, "ReferenceTypes");
            foreach (var type in new[] { (ObjectTypeIds.BaseObjectType, "BaseObjectType"), (ObjectTypeIds.FolderType, "FolderType"), (ObjectTypeIds.ServerType, "ServerType"), (ObjectTypeIds.ServerCapabilitiesType, "ServerCapabilitiesType"), (ObjectTypeIds.AggregateFunctionType, "AggregateFunctionType") })
            {
                AddNode(ObjectIds.ObjectTypesFolder, ReferenceTypeIds.Organizes, new ServerNode(type.Item1, NodeClass.ObjectType, type.Item2));
            }
            foreach (var type in new[] { (VariableTypeIds.BaseDataVariableType, "BaseDataVariableType"), (VariableTypeIds.PropertyType, "PropertyType") })
            {
                AddNode(ObjectIds.VariableTypesFolder, ReferenceTypeIds.Organizes, new ServerNode(type.Item1, NodeClass.VariableType, type.Item2));
            }
            AddObject(ObjectIds.ObjectsFolder, ObjectIds.Server, "Server", ObjectTypeIds.ServerType, ReferenceTypeIds.Organizes);
            AddObject(ObjectIds.Server, ObjectIds.Server_ServerCapabilities, "ServerCapabilities", ObjectTypeIds.ServerCapabilitiesType);
            AddObject(ObjectIds.Server_ServerCapabilities, ObjectIds.Server_ServerCapabilities_AggregateFunctions, "AggregateFunctions", ObjectTypeIds.FolderType);
            foreach (var aggregate in new[] { (ObjectIds.AggregateFunction_Interpolative, "Interpolative"), (ObjectIds.AggregateFunction_Average, "Average"), (ObjectIds.AggregateFunction_TimeAverage, "TimeAverage"), (ObjectIds.AggregateFunction_Total, "Total"), (ObjectIds.AggregateFunction_Minimum, "Minimum"), (ObjectIds.AggregateFunction_Maximum, "Maximum"), (ObjectIds.AggregateFunction_Count, "Count") })
            {
                AddObject(ObjectIds.Server_ServerCapabilities_AggregateFunctions, aggregate.Item1, aggregate.Item2, ObjectTypeIds.AggregateFunctionType);
            }
        }

        public string EndpointUrl { get; }

        public List<string> NamespaceUris { get; } = new List<string>();

        /// <summary>Whether sessions without a user may open (default true).</summary>
        public bool AllowAnonymous { get; set; } = true;

        /// <summary>User name/password pairs accepted for user name identities.</summary>
        public IDictionary<string, string> Users { get; } = new Dictionary<string, string>();

        /// <summary>Whether an endpoint without security is offered besides the signed and encrypted one (default true).</summary>
        public bool AllowSecurityNone { get; set; } = true;

        /// <summary>Starts a server with the standard folders under the URL; it serves until disposed.</summary>
        public static InMemoryServer Start(string endpointUrl)
        {
            var server = new InMemoryServer(endpointUrl);
            if (!Servers.TryAdd(Key(endpointUrl), server))
            {
                throw new InvalidOperationException("A server already listens on " + endpointUrl);
            }
            return server;
        }

        /// <summary>
        /// Starts a server with a demo tree in namespace 2 under Objects/Demo: Counter (Int32), Temperature (Double, with
        /// history), Message (String), ReadOnly (Int32, read only), Pump (object with the method Add(a, b) -> sum).
        /// </summary>
        public static InMemoryServer StartDemo(string endpointUrl)
        {
            var server = Start(endpointUrl);
            var ns = server.RegisterNamespace("urn:localhost:InMemoryServer:Demo");
            var demo = new NodeId("Demo", ns);
            server.AddFolder(ObjectIds.ObjectsFolder, demo, "Demo");
            server.AddVariable(demo, new NodeId("Demo.Counter", ns), "Counter", BuiltInType.Int32, 0);
            var temperature = new NodeId("Demo.Temperature", ns);
            server.AddVariable(demo, temperature, "Temperature", BuiltInType.Double, 20.0, AccessLevels.CurrentReadOrWrite | AccessLevels.HistoryRead, true);
            var start = DateTime.UtcNow.AddHours(-1);
            for (var i = 0; i < 60; i++)
            {
                server.AddHistory(temperature, start.AddMinutes(i), 20.0 + i % 10);
            }
            server.AddVariable(demo, new NodeId("Demo.Message", ns), "Message", BuiltInType.String, "Hello");
            server.AddVariable(demo, new NodeId("Demo.ReadOnly", ns), "ReadOnly", BuiltInType.Int32, 42, AccessLevels.CurrentRead);
            var pump = new NodeId("Demo.Pump", ns);
            server.AddObject(demo, pump, "Pump", ObjectTypeIds.BaseObjectType, ReferenceTypeIds.Organizes);
            server.AddMethod(pump, new NodeId("Demo.Pump.Add", ns), "Add",
                new[] { new Argument("a", new NodeId((uint)BuiltInType.Int32), -1, "First addend"), new Argument("b", new NodeId((uint)BuiltInType.Int32), -1, "Second addend") },
                new[] { new Argument("sum", new NodeId((uint)BuiltInType.Int32), -1, "a + b") },
                args => new object[] { (int)args[0] + (int)args[1] });
            return server;
        }

        internal static InMemoryServer Find(string endpointUrl)
        {
            if (string.IsNullOrEmpty(endpointUrl) || !Uri.TryCreate(endpointUrl, UriKind.Absolute, out _))
            {
                throw new ServiceResultException(StatusCodes.BadTcpEndpointUrlInvalid, $"Invalid endpoint URL '{endpointUrl}'.");
            }
            if (!Servers.TryGetValue(Key(endpointUrl), out var server))
            {
                throw new ServiceResultException(StatusCodes.BadNotConnected, $"Error establishing a connection: no OPC UA server at {endpointUrl}.");
            }
            return server;
        }

        private static string Key(string url)
        {
            var uri = new Uri(url);
            var host = uri.Host == "127.0.0.1" || uri.Host == "::1" ? "localhost" : uri.Host.ToLowerInvariant();
            return $"{uri.Scheme}://{host}:{uri.Port}{uri.AbsolutePath.TrimEnd('/')}";
        }

        public void Dispose()
        {
            Servers.TryRemove(Key(EndpointUrl), out _);
            lock (_sessions)
            {
                _sessions.ForEach(s => s.Close());
            }
        }

        public ushort RegisterNamespace(string namespaceUri)
        {
            lock (_nodes)
            {
                var index = NamespaceUris.IndexOf(namespaceUri);
                if (index < 0)
                {
                    NamespaceUris.Add(namespaceUri);
                    index = NamespaceUris.Count - 1;
                }
                return (ushort)index;
            }
        }

        public void AddFolder(NodeId parentId, NodeId nodeId, string name)
        {
            AddNode(parentId, ReferenceTypeIds.Organizes, new ServerNode(nodeId, NodeClass.Object, name) { TypeDefinition = ObjectTypeIds.FolderType });
        }

        public void AddObject(NodeId parentId, NodeId nodeId, string name, NodeId typeDefinition = null, NodeId referenceTypeId = null)
        {
            AddNode(parentId, referenceTypeId ?? ReferenceTypeIds.HasComponent, new ServerNode(nodeId, NodeClass.Object, name) { TypeDefinition = typeDefinition ?? ObjectTypeIds.BaseObjectType });
        }

        /// <summary>Adds a variable (a component of its parent); arrays have value rank 1.</summary>
        public void AddVariable(NodeId parentId, NodeId nodeId, string name, BuiltInType dataType, object value, byte accessLevel = AccessLevels.CurrentReadOrWrite, bool historizing = false)
        {
            AddNode(parentId, ReferenceTypeIds.HasComponent, new ServerNode(nodeId, NodeClass.Variable, name)
            {
                TypeDefinition = VariableTypeIds.BaseDataVariableType,
                DataType = new NodeId((uint)dataType),
                ValueRank = value is Array && !(value is byte[]) ? 1 : -1,
                Value = new DataValue(value, StatusCodes.Good, DateTime.UtcNow, DateTime.UtcNow),
                AccessLevel = accessLevel,
                Historizing = historizing
            });
        }

        /// <summary>Adds a method of the parent object with InputArguments/OutputArguments properties and its implementation.</summary>
        public void AddMethod(NodeId parentId, NodeId nodeId, string name, IList<Argument> inputArguments, IList<Argument> outputArguments, Func<IList<object>, IList<object>> handler)
        {
            var method = new ServerNode(nodeId, NodeClass.Method, name) { Handler = handler, InputArguments = inputArguments ?? new Argument[0] };
            AddNode(parentId, ReferenceTypeIds.HasComponent, method);
            foreach (var (arguments, propertyName) in new[] { (inputArguments, "InputArguments"), (outputArguments, "OutputArguments") })
            {
                if (arguments != null && arguments.Count > 0)
                {
                    var id = nodeId.IdType == IdType.String ? new NodeId(nodeId.Identifier + "." + propertyName, nodeId.NamespaceIndex) : new NodeId(Guid.NewGuid(), nodeId.NamespaceIndex);
                    AddNode(nodeId, ReferenceTypeIds.HasProperty, new ServerNode(id, NodeClass.Variable, propertyName)
                    {
                        TypeDefinition = VariableTypeIds.PropertyType,
                        DataType = DataTypeIds.Argument,
                        ValueRank = 1,
                        Value = new DataValue(arguments.Select(a => new ExtensionObject(a)).ToArray(), StatusCodes.Good, DateTime.UtcNow, DateTime.UtcNow),
                        AccessLevel = AccessLevels.CurrentRead
                    });
                }
            }
        }

        /// <summary>Adds a historical value of a historizing variable.</summary>
        public void AddHistory(NodeId variableId, DateTime sourceTimestamp, object value)
        {
            lock (_nodes)
            {
                var node = GetNode(variableId);
                node.History.Add(new HistoryEntry { Value = new DataValue(value, StatusCodes.Good, sourceTimestamp, sourceTimestamp) });
                node.History.Sort((a, b) => a.Value.SourceTimestamp.CompareTo(b.Value.SourceTimestamp));
            }
        }

        /// <summary>The current value of a node, as a client would read it.</summary>
        public object GetValue(NodeId nodeId)
        {
            lock (_nodes)
            {
                return GetNode(nodeId).Value?.Value;
            }
        }

        private ServerNode GetNode(NodeId nodeId) => _nodes.TryGetValue(nodeId, out var node) ? node : throw new ServiceResultException(StatusCodes.BadNodeIdUnknown, $"Node {nodeId} is unknown.");

        private void AddNode(NodeId parentId, NodeId referenceTypeId, ServerNode node)
        {
            lock (_nodes)
            {
                if (_nodes.ContainsKey(node.NodeId))
                {
                    throw new ArgumentException($"Node {node.NodeId} exists already.");
                }
                if (parentId != null)
                {
                    var parent = GetNode(parentId);
                    parent.References.Add((referenceTypeId, true, node.NodeId));
                    node.References.Add((referenceTypeId, false, parentId));
                }
                if (node.TypeDefinition != null)
                {
                    node.References.Add((ReferenceTypeIds.HasTypeDefinition, true, node.TypeDefinition));
                }
                _nodes.Add(node.NodeId, node);
            }
        }

        internal EndpointDescription[] GetEndpoints()
        {
            var server = new ApplicationDescription { ApplicationUri = "urn:localhost:InMemoryServer", ApplicationName = "InMemoryServer", ApplicationType = ApplicationType.Server };
            var secure = new EndpointDescription { EndpointUrl = EndpointUrl, Server = server, SecurityMode = MessageSecurityMode.SignAndEncrypt, SecurityPolicyUri = SecurityPolicies.Basic256Sha256, SecurityLevel = 3 };
            var none = new EndpointDescription { EndpointUrl = EndpointUrl, Server = server, SecurityMode = MessageSecurityMode.None, SecurityPolicyUri = SecurityPolicies.None, SecurityLevel = 0 };
            return AllowSecurityNone ? new[] { none, secure } : new[] { secure };
        }

        internal ServerSession ActivateSession(EndpointDescription endpoint, IUserIdentity identity, string sessionName, uint sessionTimeout, bool checkDomain)
        {
            var offered = GetEndpoints().FirstOrDefault(e => e.SecurityMode == endpoint.SecurityMode && e.SecurityPolicyUri == endpoint.SecurityPolicyUri);
            if (offered == null)
            {
                throw new ServiceResultException(StatusCodes.BadSecurityPolicyRejected, "The server does not offer the endpoint's security policy.");
            }
            if (checkDomain && endpoint.SecurityMode != MessageSecurityMode.None && !string.Equals(new Uri(endpoint.EndpointUrl).Host, new Uri(EndpointUrl).Host, StringComparison.OrdinalIgnoreCase))
            {
                throw new ServiceResultException(StatusCodes.BadCertificateHostNameInvalid, "The domain of the endpoint URL is not a domain of the server certificate.");
            }
            var token = identity.GetIdentityToken();
            switch (token)
            {
                case UserNameIdentityToken user:
                    if (!Users.TryGetValue(user.UserName ?? string.Empty, out var password) || password != System.Text.Encoding.UTF8.GetString(user.Password ?? new byte[0]))
                    {
                        throw new ServiceResultException(StatusCodes.BadUserAccessDenied, "The user name or password is not valid.");
                    }
                    break;
                // This stub only checks that certificate data is present. OPC UA also requires the
                // server to validate the user certificate and verify the user token signature, and
                // it rejects the token if either check fails.
                case X509IdentityToken certificate when certificate.CertificateData == null || certificate.CertificateData.Length == 0:
                    throw new ServiceResultException(StatusCodes.BadIdentityTokenInvalid, "The user certificate could not be found.");
                case IssuedIdentityToken issued when issued.TokenData == null || issued.TokenData.Length == 0:
                    throw new ServiceResultException(StatusCodes.BadIdentityTokenInvalid, "The issued identity token is empty.");
                case AnonymousIdentityToken _ when !AllowAnonymous:
                    throw new ServiceResultException(StatusCodes.BadIdentityTokenRejected, "Anonymous sessions are not allowed.");
            }
            var session = new ServerSession(this, sessionName, identity.DisplayName, Math.Max(sessionTimeout, 10000));
            lock (_sessions)
            {
                _sessions.RemoveAll(s => !s.IsActive);
                _sessions.Add(session);
            }
            return session;
        }

        internal DataValue Read(NodeId nodeId, uint attributeId, TimestampsToReturn timestamps)
        {
            lock (_nodes)
            {
                if (nodeId == null || !_nodes.TryGetValue(nodeId, out var node))
                {
                    return new DataValue(StatusCodes.BadNodeIdUnknown);
                }
                object value;
                switch (attributeId)
                {
                    case Attributes.NodeId: value = node.NodeId; break;
                    case Attributes.NodeClass: value = (int)node.NodeClass; break;
                    case Attributes.BrowseName: value = node.BrowseName; break;
                    case Attributes.DisplayName: value = node.DisplayName; break;
                    case Attributes.Description: value = node.Description ?? new LocalizedText(string.Empty); break;
                    case Attributes.WriteMask:
                    case Attributes.UserWriteMask: value = 0u; break;
                    case Attributes.IsAbstract when node.NodeClass == NodeClass.ObjectType || node.NodeClass == NodeClass.VariableType: value = false; break;
                    case Attributes.EventNotifier when node.NodeClass == NodeClass.Object: value = (byte)0; break;
                    case Attributes.Value when node.NodeClass == NodeClass.Variable:
                        if ((node.AccessLevel & AccessLevels.CurrentRead) == 0)
                        {
                            return new DataValue(StatusCodes.BadNotReadable);
                        }
                        var current = node.Value;
                        return new DataValue(current.Value, current.StatusCode, timestamps == TimestampsToReturn.Source || timestamps == TimestampsToReturn.Both ? current.SourceTimestamp : DateTime.MinValue, timestamps == TimestampsToReturn.Server || timestamps == TimestampsToReturn.Both ? DateTime.UtcNow : DateTime.MinValue);
                    case Attributes.DataType when node.NodeClass == NodeClass.Variable: value = node.DataType; break;
                    case Attributes.ValueRank when node.NodeClass == NodeClass.Variable: value = node.ValueRank; break;
                    case Attributes.ArrayDimensions when node.NodeClass == NodeClass.Variable: value = node.ValueRank == 1 ? new uint[] { 0 } : null; break;
                    case Attributes.AccessLevel when node.NodeClass == NodeClass.Variable:
                    case Attributes.UserAccessLevel when node.NodeClass == NodeClass.Variable: value = node.AccessLevel; break;
                    case Attributes.MinimumSamplingInterval when node.NodeClass == NodeClass.Variable: value = 0.0; break;
                    case Attributes.Historizing when node.NodeClass == NodeClass.Variable: value = node.Historizing; break;
                    case Attributes.Executable when node.NodeClass == NodeClass.Method:
                    case Attributes.UserExecutable when node.NodeClass == NodeClass.Method: value = true; break;
                    default: return new DataValue(StatusCodes.BadAttributeIdInvalid);
                }
                return new DataValue(value, StatusCodes.Good);
            }
        }

        internal StatusCode Write(ServerSession session, WriteValue write)
        {
            lock (_nodes)
            {
                if (write.NodeId == null || !_nodes.TryGetValue(write.NodeId, out var node))
                {
                    return StatusCodes.BadNodeIdUnknown;
                }
                var value = write.Value?.Value;
                switch (write.AttributeId)
                {
                    case Attributes.Value when node.NodeClass == NodeClass.Variable:
                        if ((node.AccessLevel & AccessLevels.CurrentWrite) == 0)
                        {
                            return StatusCodes.BadNotWritable;
                        }
                        var type = TypeInfo.Construct(value);
                        if (type.BuiltInType != (BuiltInType)(uint)node.DataType.Identifier || type.ValueRank != node.ValueRank && value != null)
                        {
                            return StatusCodes.BadTypeMismatch;
                        }
                        var now = DateTime.UtcNow;
                        node.Value = new DataValue(value, write.Value.StatusCode, write.Value.SourceTimestamp == DateTime.MinValue ? now : write.Value.SourceTimestamp, now);
                        if (node.Historizing)
                        {
                            node.History.Add(new HistoryEntry { Value = node.Value, Modification = new ModificationInfo { ModificationTime = now, UpdateType = HistoryUpdateType.Insert, UserName = session.UserName } });
                        }
                        return StatusCodes.Good;
                    // The WriteMask read above is always 0, which in OPC UA means no attribute may
                    // be written. This stub still accepts writes of DisplayName and Description,
                    // whereas an OPC UA server answers BadNotWritable for an attribute its
                    // WriteMask does not allow.
                    case Attributes.DisplayName:
                    case Attributes.Description:
                        var text = value as LocalizedText ?? (value is string s ? new LocalizedText(s) : null);
                        if (text == null)
                        {
                            return StatusCodes.BadTypeMismatch;
                        }
                        if (write.AttributeId == Attributes.DisplayName)
                        {
                            node.DisplayName = text;
                        }
                        else
                        {
                            node.Description = text;
                        }
                        return StatusCodes.Good;
                    default:
                        return Read(write.NodeId, write.AttributeId, TimestampsToReturn.Neither).StatusCode == StatusCodes.BadAttributeIdInvalid ? StatusCodes.BadAttributeIdInvalid : StatusCodes.BadNotWritable;
                }
            }
        }

        internal BrowseResult Browse(BrowseDescription description)
        {
            lock (_nodes)
            {
                if (description.NodeId == null || !_nodes.TryGetValue(description.NodeId, out var node))
                {
                    return new BrowseResult { StatusCode = StatusCodes.BadNodeIdUnknown };
                }
                if (description.BrowseDirection == BrowseDirection.Invalid)
                {
                    return new BrowseResult { StatusCode = StatusCodes.BadBrowseDirectionInvalid };
                }
                var result = new BrowseResult();
                foreach (var (referenceTypeId, isForward, targetId) in node.References)
                {
                    if (description.BrowseDirection == BrowseDirection.Forward && !isForward || description.BrowseDirection == BrowseDirection.Inverse && isForward)
                    {
                        continue;
                    }
                    if (!NodeId.IsNull(description.ReferenceTypeId) && !(description.IncludeSubtypes ? _typeTree.IsTypeOf(referenceTypeId, description.ReferenceTypeId) : referenceTypeId == description.ReferenceTypeId))
                    {
                        continue;
                    }
                    _nodes.TryGetValue(targetId, out var target);
                    var nodeClass = target?.NodeClass ?? NodeClass.Unspecified;
                    if (description.NodeClassMask != 0 && ((uint)nodeClass & description.NodeClassMask) == 0)
                    {
                        continue;
                    }
                    var mask = (BrowseResultMask)description.ResultMask;
                    result.References.Add(new ReferenceDescription
                    {
                        NodeId = targetId,
                        ReferenceTypeId = mask.HasFlag(BrowseResultMask.ReferenceTypeId) ? referenceTypeId : null,
                        IsForward = isForward,
                        NodeClass = mask.HasFlag(BrowseResultMask.NodeClass) ? nodeClass : NodeClass.Unspecified,
                        BrowseName = mask.HasFlag(BrowseResultMask.BrowseName) ? target?.BrowseName : null,
                        DisplayName = mask.HasFlag(BrowseResultMask.DisplayName) ? target?.DisplayName : null,
                        TypeDefinition = mask.HasFlag(BrowseResultMask.TypeDefinition) && target?.TypeDefinition != null ? target.TypeDefinition : new ExpandedNodeId()
                    });
                }
                return result;
            }
        }

        internal IList<object> Call(NodeId objectId, NodeId methodId, object[] args)
        {
            ServerNode method;
            lock (_nodes)
            {
                var owner = GetNode(objectId);
                if (!_nodes.TryGetValue(methodId, out method) || method.NodeClass != NodeClass.Method || !owner.References.Any(r => r.IsForward && r.TargetId == methodId && _typeTree.IsTypeOf(r.ReferenceTypeId, ReferenceTypeIds.HasComponent)))
                {
                    throw new ServiceResultException(StatusCodes.BadMethodInvalid, $"Method {methodId} is not a method of {objectId}.");
                }
            }
            if (args.Length < method.InputArguments.Count)
            {
                throw new ServiceResultException(StatusCodes.BadArgumentsMissing);
            }
            if (args.Length > method.InputArguments.Count)
            {
                throw new ServiceResultException(StatusCodes.BadTooManyArguments);
            }
            for (var i = 0; i < args.Length; i++)
            {
                var expected = method.InputArguments[i];
                var type = TypeInfo.Construct(args[i]);
                if (type.BuiltInType != (BuiltInType)(uint)expected.DataType.Identifier || (type.ValueRank >= 0) != (expected.ValueRank >= 0))
                {
                    throw new ServiceResultException(StatusCodes.BadTypeMismatch, $"Argument '{expected.Name}' is not of type {(BuiltInType)(uint)expected.DataType.Identifier}.");
                }
            }
            return method.Handler(args).ToList();
        }

        internal HistoryReadResult HistoryRead(HistoryReadDetails details, NodeId nodeId)
        {
            lock (_nodes)
            {
                if (nodeId == null || !_nodes.TryGetValue(nodeId, out var node))
                {
                    return new HistoryReadResult { StatusCode = StatusCodes.BadNodeIdUnknown };
                }
                if (node.NodeClass != NodeClass.Variable || (node.AccessLevel & AccessLevels.HistoryRead) == 0)
                {
                    return new HistoryReadResult { StatusCode = StatusCodes.BadHistoryOperationUnsupported };
                }
                HistoryData data;
                switch (details)
                {
                    case ReadRawModifiedDetails raw:
                        // The stub only rejects a raw read when neither StartTime nor EndTime is
                        // set. OPC UA also requires a non-zero NumValuesPerNode when only one of
                        // the two is given, and answers BadHistoryOperationInvalid otherwise. This
                        // stub accepts that case and reads to the end of the history.
                        if (raw.StartTime == DateTime.MinValue && raw.EndTime == DateTime.MinValue)
                        {
                            return new HistoryReadResult { StatusCode = StatusCodes.BadHistoryOperationInvalid };
                        }
                        data = ReadRaw(node, raw);
                        break;
                    case ReadProcessedDetails processed:
                        if (processed.AggregateType.Count != 1 || processed.ProcessingInterval <= 0 || !Aggregates.ContainsKey(processed.AggregateType[0]))
                        {
                            return new HistoryReadResult { StatusCode = processed.AggregateType.Count == 1 ? StatusCodes.BadAggregateNotSupported : StatusCodes.BadHistoryOperationInvalid };
                        }
                        data = ReadProcessed(node, processed);
                        break;
                    case ReadAtTimeDetails atTime:
                        data = new HistoryData { DataValues = new DataValueCollection(atTime.ReqTimes.Select(t => ValueAt(node, t, atTime.UseSimpleBounds))) };
                        break;
                    default:
                        return new HistoryReadResult { StatusCode = StatusCodes.BadHistoryOperationUnsupported };
                }
                return new HistoryReadResult { StatusCode = StatusCodes.Good, HistoryData = new ExtensionObject(data) };
            }
        }

        private static HistoryData ReadRaw(ServerNode node, ReadRawModifiedDetails raw)
        {
            var forward = raw.StartTime != DateTime.MinValue && (raw.EndTime == DateTime.MinValue || raw.StartTime <= raw.EndTime);
            var from = forward ? raw.StartTime : raw.EndTime;
            var to = forward ? (raw.EndTime == DateTime.MinValue ? DateTime.MaxValue : raw.EndTime) : raw.StartTime;
            var entries = node.History.Where(h => !raw.IsReadModified || h.Modification != null).ToList();
            var selected = entries.Where(h => h.Value.SourceTimestamp >= from && h.Value.SourceTimestamp <= to).ToList();
            // If no entry exists before or after the range, this stub adds nothing for that side.
            // OPC UA instead returns a bounding value whose status is BadBoundNotFound.
            if (raw.ReturnBounds)
            {
                var before = entries.LastOrDefault(h => h.Value.SourceTimestamp < from);
                var after = entries.FirstOrDefault(h => h.Value.SourceTimestamp > to);
                if (before != null) selected.Insert(0, before);
                if (after != null) selected.Add(after);
            }
            if (!forward)
            {
                selected.Reverse();
            }
            // The stub cuts the result to NumValuesPerNode and drops the remaining values. An OPC
            // UA server returns a continuation point so a later call can fetch the rest.
            if (raw.NumValuesPerNode > 0)
            {
                selected = selected.Take((int)raw.NumValuesPerNode).ToList();
            }
            var values = new DataValueCollection(selected.Select(h => h.Value));
            return raw.IsReadModified
                ? new HistoryModifiedData { DataValues = values, ModificationInfos = new ModificationInfoCollection(selected.Select(h => h.Modification)) }
                : new HistoryData { DataValues = values };
        }

        /// <summary>
        /// TimeAverage here is the same plain average as Average. OPC UA defines TimeAverage as a
        /// time-weighted average that uses interpolated bounding values.
        /// </summary>
        private static readonly Dictionary<NodeId, Func<List<double>, double?>> Aggregates = new Dictionary<NodeId, Func<List<double>, double?>>
        {
            { ObjectIds.AggregateFunction_Average, v => v.Count == 0 ? null : v.Average() },
            { ObjectIds.AggregateFunction_TimeAverage, v => v.Count == 0 ? null : v.Average() },
            { ObjectIds.AggregateFunction_Total, v => v.Count == 0 ? null : v.Sum() },
            { ObjectIds.AggregateFunction_Minimum, v => v.Count == 0 ? null : v.Min() },
            { ObjectIds.AggregateFunction_Maximum, v => v.Count == 0 ? null : v.Max() },
            { ObjectIds.AggregateFunction_Count, v => v.Count },
            { ObjectIds.AggregateFunction_Interpolative, null }
        };

        /// <summary>One value per interval from StartTime to EndTime; TimeAverage is the plain average of the raw values.</summary>
        private static HistoryData ReadProcessed(ServerNode node, ReadProcessedDetails processed)
        {
            var data = new HistoryData();
            var aggregateId = processed.AggregateType[0];
            // When EndTime is before StartTime, this loop never runs and the result has no values.
            // OPC UA processes such a request backward and returns the intervals in reverse order.
            for (var start = processed.StartTime; start < processed.EndTime; start = start.AddMilliseconds(processed.ProcessingInterval))
            {
                var end = start.AddMilliseconds(processed.ProcessingInterval);
                if (aggregateId == ObjectIds.AggregateFunction_Interpolative)
                {
                    data.DataValues.Add(ValueAt(node, start, false));
                    continue;
                }
                var values = node.History.Where(h => h.Value.SourceTimestamp >= start && h.Value.SourceTimestamp < end && StatusCode.IsGood(h.Value.StatusCode)).Select(h => Convert.ToDouble(h.Value.Value)).ToList();
                var result = Aggregates[aggregateId](values);
                data.DataValues.Add(result == null ? new DataValue(StatusCodes.BadNoData) { SourceTimestamp = start } : new DataValue(result.Value, StatusCodes.Good | 0x400 | (uint)AggregateBits.Calculated, start, DateTime.UtcNow));
            }
            return data;
        }

        /// <summary>The raw value at the time, else interpolated between its neighbours (stepped with simple bounds or non-numeric values).</summary>
        private static DataValue ValueAt(ServerNode node, DateTime time, bool useSimpleBounds)
        {
            var exact = node.History.FirstOrDefault(h => h.Value.SourceTimestamp == time);
            if (exact != null)
            {
                return exact.Value;
            }
            var before = node.History.LastOrDefault(h => h.Value.SourceTimestamp < time);
            var after = node.History.FirstOrDefault(h => h.Value.SourceTimestamp > time);
            if (before == null)
            {
                return new DataValue(StatusCodes.BadNoData) { SourceTimestamp = time };
            }
            var interpolated = StatusCodes.Good | 0x400 | (uint)AggregateBits.Interpolated;
            if (useSimpleBounds || after == null || !(before.Value.Value is IConvertible) || before.Value.Value is string || before.Value.Value is bool)
            {
                return new DataValue(before.Value.Value, interpolated, time, DateTime.UtcNow);
            }
            var v0 = Convert.ToDouble(before.Value.Value);
            var v1 = Convert.ToDouble(after.Value.Value);
            var fraction = (time - before.Value.SourceTimestamp).TotalMilliseconds / (after.Value.SourceTimestamp - before.Value.SourceTimestamp).TotalMilliseconds;
            return new DataValue(Convert.ChangeType(v0 + (v1 - v0) * fraction, before.Value.Value.GetType()), interpolated, time, DateTime.UtcNow);
        }

        private class HistoryEntry
        {
            public DataValue Value;
            public ModificationInfo Modification;
        }

        private class ServerNode
        {
            public ServerNode(NodeId nodeId, NodeClass nodeClass, string name)
            {
                NodeId = nodeId;
                NodeClass = nodeClass;
                BrowseName = new QualifiedName(name, nodeId.NamespaceIndex);
                DisplayName = new LocalizedText(name);
            }

            public NodeId NodeId { get; }
            public NodeClass NodeClass { get; }
            public QualifiedName BrowseName { get; }
            public LocalizedText DisplayName { get; set; }
            public LocalizedText Description { get; set; }
            public NodeId TypeDefinition { get; set; }
            public NodeId DataType { get; set; }
            public int ValueRank { get; set; } = -1;
            public DataValue Value { get; set; }
            public byte AccessLevel { get; set; }
            public bool Historizing { get; set; }
            public IList<Argument> InputArguments { get; set; }
            public Func<IList<object>, IList<object>> Handler { get; set; }
            public List<(NodeId ReferenceTypeId, bool IsForward, NodeId TargetId)> References { get; } = new List<(NodeId, bool, NodeId)>();
            public List<HistoryEntry> History { get; } = new List<HistoryEntry>();
        }

        /// <summary>A session on the server; it ends when closed or when unused longer than its timeout.</summary>
        internal class ServerSession
        {
            private DateTime _lastUsed = DateTime.UtcNow;
            private bool _closed;

            public ServerSession(InMemoryServer server, string name, string userName, uint timeout)
            {
                Server = server;
                Name = name;
                UserName = userName;
                Timeout = timeout;
            }

            public InMemoryServer Server { get; }
            public string Name { get; }
            public string UserName { get; }
            public uint Timeout { get; }

            public bool IsActive => !_closed && (DateTime.UtcNow - _lastUsed).TotalMilliseconds <= Timeout && Servers.TryGetValue(Key(Server.EndpointUrl), out var current) && current == Server;

            public void Touch() => _lastUsed = DateTime.UtcNow;

            public void Close() => _closed = true;
        }
    }
}
