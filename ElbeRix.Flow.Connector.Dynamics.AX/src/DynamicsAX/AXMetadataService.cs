/*
 * Presents Dynamics AX queries, tables and classes as a browsable tree of nodes with callable
 * operations, built from the AX metadata service. GetRootNodes returns three fixed root nodes.
 * GetChildNodes expands a root by fetching every name from AX and grouping the names into category
 * nodes by their leading capitalisation; table and class categories then expand into one leaf per
 * name. GetOperations turns leaves, or query categories, into operation descriptions whose inputs
 * and outputs come from the fetched metadata. The helpers all read metadataClient, which Open sets
 * and Close clears, so a call needs Open to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Dynamics.AX.Framework.Services.Metadata.Client;
using System.ServiceModel;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.Dynamics.AX.Contracts;

namespace ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX
{
    public class AXMetadataService : IAXMetadataService, IApiConnectorMetadataService
    {
        /// <summary>
        /// Stays null until Open runs, and Close sets it back to null.
        /// </summary>
        protected AxMetadataServiceClient metadataClient;

        private readonly AXConnectorConfig connectorConfig;

        public AXMetadataService(AXConnectorConfig connectorConfig)
        {
            this.connectorConfig = connectorConfig;
        }


        /// <summary>
        /// The binding raises the WCF default message limit of 65536 bytes so that large metadata
        /// replies can be received.
        /// </summary>
        public void Open()
        {
            var binding = new NetTcpBinding
            {
                MaxReceivedMessageSize = 20097152,
                Security = { Mode = SecurityMode.Transport }
            };
            // ServerName is concatenated with no separator, so the configured value must already
            // end with whatever comes before the service name.
            var endpoint = new EndpointAddress(connectorConfig.ServerName + "MetadataService");

            metadataClient = new AxMetadataServiceClient(binding, endpoint);
            // The Windows credentials are set before metadataClient.Open below, because WCF does
            // not allow client credentials to change once the channel is open.
            metadataClient.ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential
            {
                UserName = connectorConfig.DynamicsAXUser,
                Password = connectorConfig.DynamicsAXPwd
            };
            metadataClient.Open();
        }

        public void Close()
        {
            // The null-conditional makes Close do nothing when Open never ran, and clearing the
            // field lets Open build a new client later.
            metadataClient?.Close();
            metadataClient = null;
        }

        /// <summary>
        /// Derives a grouping key from a name's leading letters. For example, "CustTable" gives
        /// "Cust", "SMAParams" gives "SMA", "ABC" gives "AB", "sysQuery" gives "sys" and
        /// "lowercase" gives itself.
        /// </summary>
        private string GetLikelyCategory(string name)
        {
            // Collects the run of uppercase letters at the start of the name. A null name throws
            // here.
            var prefix = name.TakeWhile(char.IsUpper).ToArray();
            switch (prefix.Length)
            {
                // With no leading capital, the leading lowercase run is returned. An all-lowercase
                // name, or an empty one, is returned whole. A name starting with a digit or
                // symbol, such as "1abc", has an empty run of length 0 against 4 and so gives "".
                case 0:
                    var test = name.TakeWhile(char.IsLower).ToArray();
                    if (test.Length != name.Length)
                    {
                        return new string(test);
                    }

                    return name;

                case 1:

                    // One capital starts a single word, so the key is that capital plus the
                    // lowercase letters that follow it. "CustTable" takes "C" plus "ust".
                    return prefix[0].ToString() + new string(name.Substring(1).TakeWhile(char.IsLower).ToArray());

                default:

                    // The last capital of a longer run is taken to begin the next word, so it is
                    // dropped. "SMAParams" has prefix "SMAP", which gives "SMA".
                    return new string(prefix).Substring(0, prefix.Length-1);
            }
        }

        /// <summary>
        /// Sorting first means each category's member list is alphabetical, and categories appear
        /// in the order of their first sorted member. Keys are distinct because they come from
        /// grouping. Duplicate names stay duplicated inside their category.
        /// </summary>
        protected Dictionary<string, List<string>> GetCategorizedList (string [] names) {

            var list = names.ToList();
            list.Sort();

            var grouped =
            from name in list
            let cat = GetLikelyCategory(name)
            group name by cat into g
            select new { Members = g.ToList(), Category = g.Key };

            var result = grouped.ToDictionary(c => c.Category, c => c.Members);
            
            return result;
        }


        /// <summary>
        /// The request is ignored. The three roots carry empty Names and isRootNode true, which the
        /// child and operation builders test to tell roots apart from categories.
        /// </summary>
        public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
        {
            var nodes = new GetRootNodesResponse
            {
                ApiTreeNodes = new List<ApiTreeNode>
                {
                    new AXQueryNode("Queries", "Queries", new List<string>(), isRootNode: true),
                    new AXTableNode("Tables", "Tables", new List<string>(), isRootNode: true),
                    new AXClassNode("Classes", "Classes", new List<string>(), isRootNode: true),
                }
            };
            return nodes;
        }

        /// <summary>
        /// Chooses the builder by the node's runtime type. Any other node type throws.
        /// </summary>
        [AXMetadataServiceOpenAndClose(1)]
        public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
        {
            var parentNode = request.ApiTreeNode;

            if (parentNode is AXQueryNode)
            {
                var nodes = this.GetQueryChildNodesNodes(parentNode as AXQueryNode);
                return new GetChildNodesResponse { ApiTreeNodes = nodes.ToList() };
            }

            if (parentNode is AXTableNode)
            {
                var nodes = this.GetTableChildNodes(parentNode as AXTableNode);
                return new GetChildNodesResponse { ApiTreeNodes = nodes.ToList() };
            }
            if (parentNode is AXClassNode)
            {
                var nodes = this.GetClassChildNodes(parentNode as AXClassNode);
                return new GetChildNodesResponse { ApiTreeNodes = nodes.ToList() };
            }
            throw new Exception("Unknown AX Operation Type");
        }

        /// <summary>
        /// Table and class nodes yield operations only as leaves, meaning not a root and with an
        /// empty Names list. Query nodes are not filtered, so a query category yields one operation
        /// per query it lists.
        /// </summary>
        [AXMetadataServiceOpenAndClose(1)]
        public GetOperationsResponse GetOperations(GetOperationsRequest request)
        {
            var parentNode = request.ApiTreeNode;
            if (parentNode is AXQueryNode)
            {
                var operations = this.GetQueryOperations(parentNode as AXQueryNode);
                return new GetOperationsResponse { Operations = new List<OperationDescription>(operations) };
            }
            if (parentNode is AXTableNode)
            {
                var tableParent = parentNode as AXTableNode;
                // A category node holds the names of its members, and a root is never a concrete
                // table, so both return an empty list.
                if (tableParent.IsRootNode || tableParent.Names.Any())
                {
                    return new GetOperationsResponse { Operations = new List<OperationDescription>() };
                }
                var operations = this.GetTableOperations(tableParent);
                return new GetOperationsResponse { Operations = new List<OperationDescription>(operations) };
            }
            if (parentNode is AXClassNode)
            {
                var classparent = parentNode as AXClassNode;
                if (classparent.IsRootNode || classparent.Names.Any())
                {
                    return new GetOperationsResponse { Operations = new List<OperationDescription>() };
                }
                var operations = this.GetClassOperations(classparent);
                return new GetOperationsResponse { Operations = new List<OperationDescription>(operations) };
            }
            throw new Exception("Unknown AX Operation Type");
        }

        /// <summary>
        /// Inputs and outputs are attached when the operations are built in GetTableOperations,
        /// GetClassOperations and GetQueryOperations.
        /// </summary>
        public GetParametersResponse GetParameters(GetParametersRequest request)
        {
            throw new Exception("AX Parameters are included with the Operation Metadata.");
        }

        // The Contract Types have to be included in your service
        // implementation for WCF DataContractSerializer located on FlowServerHost. 
        // Otherwise Flow Server will break silently
        public IEnumerable<Type> ContractTypes
        {
            get
            {
                yield return typeof(AXClassNode);
                yield return typeof(AXClassOperation);
                yield return typeof(AXInputParameterDescription);
                yield return typeof(AXQueryNode);
                yield return typeof(AXQueryOperation);
                yield return typeof(AXTableNode);
                yield return typeof(AXTableOperation);
                yield return typeof(AXTableOperationType);
            }
        }

        /// <summary>
        /// Only the query root expands. Its categories return no children, so they are the level
        /// that GetOperations works on.
        /// </summary>
        private IList<ApiTreeNode> GetQueryChildNodesNodes(AXQueryNode parentNode)
        {
            if (parentNode.IsRootNode)
            {
                var queries = this.metadataClient.GetQueryNames();
                var nodes = new List<ApiTreeNode>();
                var categorizedList = GetCategorizedList(queries);
                foreach (var node in categorizedList ) {
                    nodes.Add(new AXQueryNode(node.Key, node.Key, node.Value, false));
                }

                return nodes;
            }
            return new List<ApiTreeNode>();
        }

        /// <summary>
        /// A root becomes category nodes that carry their member names. A category becomes one node
        /// per name with an empty Names list. GetOperations treats that node as a leaf and uses its
        /// Identifier as the table name.
        /// </summary>
        private IList<ApiTreeNode> GetTableChildNodes(AXTableNode parentNode)
        {
            var nodes = new List<ApiTreeNode>();
            if (parentNode.IsRootNode)
            {
                var tables = this.metadataClient.GetTableNames();
                GetCategorizedList(tables).ToList().ForEach(c =>
                {
                    nodes.Add(new AXTableNode(c.Key, c.Key, c.Value, false));
                });
            }
            else 
            {
                parentNode.Names.ForEach(n =>
                {
                    nodes.Add(new AXTableNode(n, n, new List<string>(), false));
                });
            }
            return nodes;
        }

        /// <summary>
        /// Follows the same two-level scheme as GetTableChildNodes, with class names in place of
        /// table names.
        /// </summary>
        private IList<ApiTreeNode> GetClassChildNodes(AXClassNode parentNode)
        {
            var nodes = new List<ApiTreeNode>();
            if (parentNode.IsRootNode)
            {
                var tables = this.metadataClient.GetClassNames();
                GetCategorizedList(tables).ToList().ForEach(c =>
                {
                    nodes.Add(new AXClassNode(c.Key, c.Key, c.Value, false));
                });
            }
            else
            {
                parentNode.Names.ForEach(n =>
                {
                    nodes.Add(new AXClassNode(n, n, new List<string>(), false));
                });
            }
            return nodes;
        }

        private IList<AXQueryOperation> GetQueryOperations(AXQueryNode parentNode)
        {
            var results = new List<AXQueryOperation>();
            // Fetches metadata for every query in the category in a single service call.
            var queries = this.metadataClient.GetQueryMetadataByName(parentNode.Names.ToArray());
            foreach (var query in queries)
            {
                var operation = new AXQueryOperation(query.Name, query.Name, false)
                {
                    Inputs = new List<InputParameterDescription>(),
                    Outputs = new List<OutputParamterDescription>()
                };

                // Only the first data source supplies inputs. A query with no data sources throws
                // here.
                var dataSource = query.DataSources[0];

                dataSource.Fields.Cast<Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataFieldMetadata>()
                    .ToList().ForEach(f =>
                    {
                        operation.Inputs.Add(new AXInputParameterDescription(f.FieldId, f.FieldName, f.FieldName, Engine.Model.Variables.WorkflowVariable.VariableType.Text, new List<MethodParameterDescription>(), false));
                    });

                // Outputs are gathered from the whole data source tree and returned as the members
                // of one Collection output.
                var outputs = GetQueryOutputs(dataSource, new List<OutputParamterDescription>());

                operation.Outputs.Add(new OutputParamterDescription("TestResult", "TestResult", Engine.Model.Variables.WorkflowVariable.VariableType.Collection, outputs.Cast<MethodParameterDescription>().ToArray()));

                results.Add(operation);
            }
            return results;
        }

        /// <summary>
        /// Walks the data source tree depth first and appends into the same outputs list, which it
        /// also returns. A field whose name is already in the list is skipped, so a name shared by
        /// several joined data sources appears once, and the entry met first is kept.
        /// </summary>
        private IList<OutputParamterDescription> GetQueryOutputs(Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataSourceMetadata dataSource, List<OutputParamterDescription> outputs) {
                outputs.AddRange(dataSource.Fields
                    .Cast<Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataFieldMetadata>()
                    .Where(f => !outputs.Any(o => o.Identifier == f.FieldName))
                    .Select(f => new OutputParamterDescription(f.FieldName, f.FieldName, Engine.Model.Variables.WorkflowVariable.VariableType.Text, new List<MethodParameterDescription>())));

                if (dataSource.DataSources.Any())
                {
                    dataSource.DataSources.ToList().ForEach(d =>
                    {
                        GetQueryOutputs(d, outputs);
                    });
                }
                return outputs;
        }

        private IList<AXTableOperation> GetTableOperations(AXTableNode parentNode)
        {
            var results = new List<AXTableOperation>();
            // The lookup takes a single name, and index 0 assumes AX returned that table.
            var tableMetadata = this.metadataClient.GetTableMetadataByName(new[] { parentNode.Identifier });
            var table = tableMetadata[0];
            // Produces one operation for each AXTableOperationType value. Each identifier is the
            // enum member's name followed by the table name, and every operation takes all of the
            // table's fields as Text inputs.
            foreach (AXTableOperationType type in Enum.GetValues(typeof(AXTableOperationType)))
            {
                var opType = Enum.GetName(typeof(AXTableOperationType), type);
                var operation = new AXTableOperation(opType + parentNode.Identifier, opType + parentNode.Identifier, true, parentNode.Identifier, type)
                {

                };
                table.Fields.ToList().ForEach(f =>
                {
                      operation.Inputs.Add(
                          new AXInputParameterDescription(f.FieldId, f.Name, f.Name, Engine.Model.Variables.WorkflowVariable.VariableType.Text, new List<MethodParameterDescription>(), false));      
                });

                // Each operation gets a single output named after the operation identifier with
                // "Result" appended, typed as bool.
                operation.Outputs.Add(new OutputParamterDescription(opType + parentNode.Identifier + "Result", opType + parentNode.Identifier + "Result", Engine.Model.Variables.WorkflowVariable.VariableType.Text, 
                    new List<MethodParameterDescription>())
                { DotNetType = typeof(bool) });
                results.Add(operation);
            }
            return results;
        }

        private IList<AXClassOperation> GetClassOperations(AXClassNode parentNode)
        {
            var results = new List<AXClassOperation>();
            // Index 0 assumes AX returned the requested class.
            var classMetadata = this.metadataClient.GetClassMetadataByName(new[] { parentNode.Identifier });
            var c = classMetadata[0];
            // Produces one operation per class method, with the method's parameters as Text
            // inputs.
            foreach (var method in c.Methods)
            {
                var operation = new AXClassOperation(method.Name, method.Name, false, parentNode.Identifier)
                {
                    ClassName = c.Name
                };
                method.Parameters.ToList().ForEach(f =>
                {
                    operation.Inputs.Add(
                        new AXInputParameterDescription(f.ParameterId, f.Name, f.Name, Engine.Model.Variables.WorkflowVariable.VariableType.Text, new List<MethodParameterDescription>(), false));
                });

                // The output name uses the class name, so every method of a class shares it.
                // Enum.GetName returns null when ReturnType is not a defined Types member.
                operation.Outputs.Add(new OutputParamterDescription(c.Name + "Result", c.Name + "Result", Engine.Model.Variables.WorkflowVariable.VariableType.Text,
                    new List<MethodParameterDescription>())
                { DotNetTypeName = Enum.GetName(typeof(Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums.Types), method.ReturnType) });
                results.Add(operation);
            }
            return results;
        }


        [AXMetadataServiceOpenAndClose(1)]
        public Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryMetadata GetQueryMetadata(string name)
        {
            // Returns the first entry for the single requested name, so an unknown name fails when
            // the result is indexed.
            return this.metadataClient.GetQueryMetadataByName(new[] { name })[0];
        }
    }

}
