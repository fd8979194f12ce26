/*
 * Answers connector metadata queries by merging static, assembly-described content with a live
 * browse of an OPC UA server's address space. GetRootNodes returns the static roots plus one
 * server node whose children come from browsing the standard Objects folder. GetChildNodes,
 * GetOperations and GetParameters forward requests for assembly-based nodes or operations to the
 * wrapped AssemblyMetadataService and handle OPC nodes themselves. Each OPC branch rebuilds the
 * configuration from the request dictionary, opens a service through OPCServiceFactory with the
 * default session configuration, and disposes it before returning. Nodes and operations carry
 * their ReferenceDescription, so a later call can recover the server NodeId from the object the
 * caller sends back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using ElbeRix.Flow.Connector.OPCUA.Contracts;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// Implementation of ApiConnector metadata service to identify the connector components (such as nodes, operations and parameters)
    /// </summary>
    public class OPCUAMetadataService : IApiConnectorMetadataService
    {
        /// <summary>
        /// Serves the static part of the tree. Each public method first checks whether the request
        /// targets that part and, if so, forwards it here.
        /// </summary>
        private readonly AssemblyMetadataService assemblyMetadataService;

        /// <summary>
        /// Creates an OPCUAMetadataService
        /// </summary>
        public OPCUAMetadataService()
        {
            // Metadata for the static part is read from the assembly types anchored at
            // StaticContent.
            this.assemblyMetadataService = new AssemblyMetadataService(typeof(StaticContent));
        }

        /// <inheritdoc/>
        public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
        {
            // Copies the static roots into a new list, so appending the server node does not add
            // to the list object returned by the assembly service.
            var apiTreeNodes = new List<ApiTreeNode>(this.assemblyMetadataService.GetRootNodes(request).ApiTreeNodes);

            // Rebuilt from the request's configuration dictionary on every call; no configuration
            // is kept between calls.
            var config = request.Configuration.FromDictionary<OPCUAConnectorConfiguration>();
            // The server node is appended whether or not the browse succeeds, and its display text
            // is the configured server URL. On failure its only child is an error node.
            var opcServer = new ApiTreeNode("dynamicRoot", config.ServerUrl);
            var response = new GetRootNodesResponse();

            try
            {
                // The service is disposed when the block ends, both after a successful browse and
                // when an exception leaves the block.
                using (var service = OPCServiceFactory.CreateFactory(config, request.ConnectorName).GetOPCService(config.AppConfig.DefaultSessionConfiguration))
                {
                    // Only Object and Variable nodes directly under the Objects folder become
                    // children. Each gets an id formatted from the reference, its display name and
                    // an icon chosen from its node class. ParentNodes extends the server node's
                    // chain with the server node itself.
                    opcServer.ChildNodes = service
                        .BrowseFromNode(ObjectIds.ObjectsFolder, NodeClass.Object | NodeClass.Variable)
                        .Select(r => new OPCNode(Utils.Format("{0}", r), r.DisplayName.Text)
                            {
                                ReferenceDescription = r,
                                ParentNodes = opcServer.ParentNodes.And(opcServer),
                                Icon = r.NodeClass == Opc.Ua.NodeClass.Object
                                    ? "object"
                                    : r.NodeClass == Opc.Ua.NodeClass.Variable
                                        ? "variable"
                                        : string.Empty
                            })
                        .ToList<ApiTreeNode>();

                    // The server node itself offers no operations, so this is an empty list rather
                    // than null.
                    opcServer.Operations = new List<OperationDescription>();
                }
            }
            catch (Exception ex)
            {
                // Any exception from creating the factory, opening the service or browsing becomes
                // a single error child instead of propagating. The static roots are therefore
                // still returned.
                opcServer.ChildNodes = new List<ApiTreeNode>
                {
                    new ErrorNode("Failed to connect (click 'Refresh' to retry)")
                    {
                        // The exception message is shown as the description. Empty child and
                        // operation lists give the error node nothing further to list.
                        Description = ex.Message,
                        ChildNodes = new List<ApiTreeNode>(),
                        Operations = new List<OperationDescription>()
                    }
                };

                opcServer.Operations = new List<OperationDescription>();

                // Marks the response so the caller can tell that the returned tree is incomplete.
                response.AnyFailures = true;
            }

            apiTreeNodes.Add(opcServer);
            
            response.ApiTreeNodes = apiTreeNodes;
            return response;
        }

        /// <inheritdoc/>
        public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
        {
            // Nodes from the static tree are answered by the assembly service without opening any
            // OPC connection.
            if (request.ApiTreeNode is AssemblyApiTreeNode)
            {
                return this.assemblyMetadataService.GetChildNodes(request);
            }

            // Any node type other than the assembly node or OPCNode yields an empty child list.
            if (!(request.ApiTreeNode is OPCNode opcNode))
            {
                return new GetChildNodesResponse { ApiTreeNodes = new List<ApiTreeNode>() };
            }

            var config = request.Configuration.FromDictionary<OPCUAConnectorConfiguration>();

            // Method nodes are leaves. Returning here also skips opening a service for them.
            if (opcNode.ReferenceDescription.NodeClass == Opc.Ua.NodeClass.Method)
            {
                return new GetChildNodesResponse { ApiTreeNodes = new List<ApiTreeNode>() };
            }

            var factory = OPCServiceFactory.CreateFactory(config, request.ConnectorName);
            using (var service = factory.GetOPCService(config.AppConfig.DefaultSessionConfiguration))
            {
                // ReferenceDescription.NodeId is an ExpandedNodeId; the explicit cast converts it
                // to the NodeId the browse takes.
                var nodeId = (NodeId)opcNode.ReferenceDescription.NodeId;

                // Nulls from dropped variables are filtered out. The rest are sorted by node
                // class, then display name, so Objects (node class 1) come before Variables (node
                // class 2).
                return new GetChildNodesResponse
                {
                    ApiTreeNodes = service
                        .BrowseFromNode(nodeId, NodeClass.Object | NodeClass.Variable)
                            // returns OPCNode objects (that inherits from ApiTreeNode)
                        .Select(r =>
                        {
                            // Variables whose type definition has a numeric identifier become
                            // VariableNode objects built from extra reads. Other variables and all
                            // objects become plain OPCNode entries. For example, a variable whose
                            // type definition uses a string identifier falls to the else branch.
                            if (r.NodeClass == Opc.Ua.NodeClass.Variable && r.TypeDefinition.IdType == IdType.Numeric) // only handle simple variables
                            {
                                // One call fetches AccessLevel, Value and DataType together. If
                                // nothing comes back, the variable is dropped by the later null
                                // filter.
                                var attributes = service.GetAttribute((NodeId)r.NodeId, Attributes.AccessLevel, Attributes.Value, Attributes.DataType);
                                if (!attributes.Any())
                                {
                                    return null;
                                }
                                // The AccessLevel attribute's value is what is passed to
                                // VariableNode as nameDataType; a missing value also drops the
                                // node.
                                var nameDataType = attributes.FirstOrDefault(a => a.Id == Attributes.AccessLevel)?.Value;

                                if (nameDataType == null)
                                {
                                    return null;
                                }

                                // Falls back to 0 when no Value attribute was returned or its
                                // DataTypeId is null.
                                int baseId = attributes.FirstOrDefault(a => a.Id == Attributes.Value)?.DataTypeId ?? 0;

                                // A separate call to the server resolves the node's data type, so
                                // each such variable costs more than one request.
                                var nativeDataType = service.GetNodeDataType((NodeId)r.NodeId);

                                // Built and given its aggregates inside the using block, because
                                // loading aggregates needs the open service.
                                var variableNode = new VariableNode(r,
                                    Utils.Format("{0}", r),
                                    r.DisplayName.Text,
                                    request.ApiTreeNode,
                                    nameDataType,
                                    baseId,
                                    nativeDataType);

                                //Load possible aggregates
                                variableNode.AddProcessedPossibleAggregates(service);

                                return variableNode;
                            }
                            else // else: we can just return the node 
                            {
                                // Plain nodes also keep the parent's ReferenceDescription. Their
                                // ParentNodes chain is the requesting node's chain plus that node.
                                return new OPCNode(Utils.Format("{0}", r), r.DisplayName.Text)
                                {
                                    ReferenceDescription = r,
                                    ParentReferenceDescription = opcNode.ReferenceDescription,
                                    Icon = r.NodeClass == Opc.Ua.NodeClass.Object
                                        ? "object"
                                        : r.NodeClass == Opc.Ua.NodeClass.Variable
                                            ? "variable"
                                            : string.Empty,
                                    ParentNodes = request.ApiTreeNode.ParentNodes.And(request.ApiTreeNode)
                                };
                            }
                        }).Where(r => r != null)
                        .OrderBy(node => node.ReferenceDescription.NodeClass)
                        .ThenBy(node => node.DisplayName)
                        .ToList<ApiTreeNode>()
                };
            }
        }

        /// <inheritdoc/>
        public GetOperationsResponse GetOperations(GetOperationsRequest request)
        {
            // Operations for static assembly nodes are answered by the assembly service.
            if (request.ApiTreeNode is AssemblyApiTreeNode)
            {
                return this.assemblyMetadataService.GetOperations(request);
            }

            // Unlike GetChildNodes, an unknown node type here throws instead of returning an empty
            // result.
            if (!(request.ApiTreeNode is OPCNode opcNode))
            {
                throw new Exception("Invalid request");
            }

            var config = request.Configuration.FromDictionary<OPCUAConnectorConfiguration>();

            // if nodeclass is object: Browse operations and add to treenode
            if (opcNode.ReferenceDescription.NodeClass == Opc.Ua.NodeClass.Object)
            {
                // Only Object nodes are browsed for methods, so only they cause a connection to
                // the server.
                var factory = OPCServiceFactory.CreateFactory(config, request.ConnectorName);
                using (var service = factory.GetOPCService(config.AppConfig.DefaultSessionConfiguration))
                {
                    var nodeId = (NodeId)opcNode.ReferenceDescription.NodeId;

                    // Each method reference becomes a CallMethodOperation that stores the
                    // reference and the owning object's NodeId as text. Its parent chain ends with
                    // the object node, and operations are sorted by display name.
                    return new GetOperationsResponse
                    {
                        Operations = service
                            .BrowseFromNode(nodeId, NodeClass.Method)
                            .Select(r => new CallMethodOperation(r.ToString(), r.DisplayName.Text, true)
                            {
                                ReferenceDescription = r,
                                ObjectId = opcNode.ReferenceDescription.NodeId.ToString(),
                                ParentNodes = opcNode.ParentNodes.And(opcNode)
                            })
                            .OrderBy(node => node.DisplayName)
                            .ToList<OperationDescription>()
                    };
                }
            }
            else
            {
                // Variables and other node classes report no operations.
                return new GetOperationsResponse { Operations = new List<OperationDescription>() };
            }
        }

        /// <inheritdoc/>
        public GetParametersResponse GetParameters(GetParametersRequest request)
        {
            // Operations from the static tree are described by the assembly service.
            if (request.Operation is AssemblyMethodDescription)
            {
                return this.assemblyMetadataService.GetParameters(request);
            }

            var config = request.Configuration.FromDictionary<OPCUAConnectorConfiguration>();

            var operation = request.Operation as OPCOperation;
            var parameters = new List<MethodParameterDescription>();
            // Operations that are not OPCOperation get an empty list, without the default output
            // added further down.
            if (operation == null)
            {
                return new GetParametersResponse { Parameters = parameters };
            }

            // Only method calls are browsed for arguments. Other OPCOperation kinds go straight to
            // the default output check.
            if (request.Operation is CallMethodOperation callOperation)
            {
                var factory = OPCServiceFactory.CreateFactory(config, request.ConnectorName);
                using (var service = factory.GetOPCService(config.AppConfig.DefaultSessionConfiguration))
                {
                    var nodeId = (NodeId)callOperation.ReferenceDescription.NodeId;

                    // Follows forward Aggregates references from the method to its Variable
                    // properties. On an OPC UA server these normally include the InputArguments
                    // and OutputArguments properties.
                    var references = service.BrowseFromNode(nodeId, NodeClass.Variable, BrowseDirection.Forward, ReferenceType.Aggregates, true);

                    foreach (var reference in references)
                    {
                        // The display name is the second requested attribute and is matched by
                        // substring, ignoring case, to decide whether a property holds inputs or
                        // outputs. A name containing both words is handled by both blocks.
                        var attributes = service.GetAttribute((NodeId)reference.NodeId, Attributes.Value, Attributes.DisplayName);
                        if (attributes.Any() && attributes[1].Value.IndexOf("Input", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            var dataValue = service.ReadValue((NodeId)reference.NodeId);
                            // Argument lists are held as arrays of ExtensionObject, and a
                            // non-negative ValueRank means an array. Each body that decodes to an
                            // Argument becomes one input parameter named after the argument.
                            var typeInfo = TypeInfo.Construct(dataValue.Value);
                            if (typeInfo.BuiltInType == BuiltInType.ExtensionObject)
                            {
                                if (typeInfo.ValueRank < 0) // Host simple type
                                {
                                    System.Diagnostics.Debugger.Launch();
                                }
                                else
                                {
                                    foreach (var v in (ExtensionObject[])dataValue.Value)
                                    {
                                        if (v.Body is Argument argument)
                                        {
                                            // The numeric identifier of the argument's data type
                                            // is mapped to a connector type by TypeConvert.
                                            var argumentType = (uint)argument.DataType.Identifier;
                                            var value = DLLConverter.GetInputParameterDescription(argument.Name, argument.Name, true, TypeConvert.GetOPCType(argumentType));
                                            parameters.Add(value);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                System.Diagnostics.Debugger.Launch();
                            }
                        }
                        
                        if (attributes.Any() && attributes[1].Value.IndexOf("Output", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            // All output arguments are gathered as complex contents of a single
                            // output named "output". That output is added even when the value is
                            // not an argument array.
                            var outputDescription = new MultiOPCMethodOutputDescription("output", "Output");
                            var dataValue = service.ReadValue((NodeId)reference.NodeId);
                            var typeInfo = TypeInfo.Construct(dataValue.Value);
                            if (typeInfo.BuiltInType == BuiltInType.ExtensionObject)
                            {
                                if (typeInfo.ValueRank >= 0)
                                {
                                    foreach (var v in (ExtensionObject[])dataValue.Value)
                                    {
                                        if (v.Body is Argument argument)
                                        {
                                            var argumentType = TypeConvert.GetOPCType((uint)argument.DataType.Identifier);
                                            outputDescription.ComplexContents.Add(
                                                DLLConverter.GetOutputParamterDescription(argument.Name, argument.Name, argumentType));
                                        }
                                    }
                                }
                                else
                                {
                                    System.Diagnostics.Debugger.Launch();
                                }
                            }

                            parameters.Add(outputDescription);
                        }
                    }

                    // Each browsed method also gets the session input parameter, appended after
                    // its arguments.
                    parameters.Add(OPCOperation.GetSessionInputParameterDescription());
                }
            }

            // Ensure that at least one output parameter is defined
            if (!parameters.Any(p => p is OutputParamterDescription))
            {
                // Adds a generic OperationResult output when none was produced, for example for a
                // method without an OutputArguments property or a non-method OPCOperation.
                parameters.Add(DLLConverter.GetOutputParamterDescription("output", "Output", typeof(Flow.ApiConnector.OperationResult)));
            }

            return new GetParametersResponse { Parameters = parameters };
        }

        // Provide all contract types
        /// <inheritdoc/>
        public IEnumerable<Type> ContractTypes
        {
            // Each enumeration lazily yields the same eight OPC-specific types, in this fixed
            // order.
            get
            {
                yield return typeof(OPCNode);
                yield return typeof(OPCOperation);
                yield return typeof(ReadValueOperation);
                yield return typeof(WriteValueOperation);
                yield return typeof(CallMethodOperation);
                yield return typeof(MultiOPCMethodOutputDescription);
                yield return typeof(VariableNode);
                yield return typeof(VariableOperation);
            }
        }
    }
}
