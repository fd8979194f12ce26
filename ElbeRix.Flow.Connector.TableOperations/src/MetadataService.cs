/*
 * Describes the table operations connector to a workflow designer as a tree with one root node
 * that holds three operations. The first pages, sorts and filters a table; the portal variant adds
 * a pre-search list; the third lists the search enum values. The tree is built once in the
 * constructor, and GetRootNodes hands it back by reference. The child, operation and parameter
 * queries only read back whatever node or operation the request carries. Identifiers set here,
 * such as "PreSearch", "OutputTable" and "TotalCount", are looked up by exact string on the
 * execution side, so renaming one here breaks that match.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;
using MetadataContracts = ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

namespace ElbeRix.Flow.Connector.TableOperations
{
    public class MetadataService  : IApiConnectorMetadataService
    {
        /// <summary>
        /// The one-element root list is shared by every GetRootNodes response from this instance;
        /// callers receive this same list, not a copy.
        /// </summary>
        private readonly List<ApiTreeNode> nodes;

        public MetadataService()
        {
            // The root node's identifier is the full type name of TableOperationsApi. Its
            // ChildNodes list is empty rather than null, so GetChildNodes on it returns an empty
            // list.
            nodes = new List<ApiTreeNode>
            {
                new ApiTreeNode(typeof(TableOperationsApi).FullName,"Table Operations")
                {
                    Operations = new List<OperationDescription>
                    {
                        GetTableOperationsMethod(),
                        GetPortalTableOperationsMethod(),
                        GetTableOperationsPredefMethod()
                    },
                    ChildNodes = new List<ApiTreeNode>
                    {
                    }
                }
            };
        }

        /// <summary>
        /// The inputs are a table variable and a QuerySettings parameter described from the public
        /// instance members of SharedQuerySettings, as the binding flags select. The outputs are
        /// the resulting table and a simple TotalCount value, which match the two keys of the
        /// record TableOperationsApi returns.
        /// </summary>
        private static TableOperationsMethodDescription GetTableOperationsMethod()
        {
            var inputMethodParameters = DLLConverter.GetInputParameterDescription("QuerySettings", "QuerySettings", false, typeof(SharedQuerySettings), null, BindingFlags.Instance | BindingFlags.Public, null, null);
            var inputTableDescription = new InputParameterDescription("InputTable", "InputTable", VariableType.TableVariable, new List<MethodParameterDescription>(), true);
            var outputTableDescription = new OutputParamterDescription("OutputTable", "OutputTable", VariableType.TableVariable, new List<MethodParameterDescription>());
            var outputTotalCountDescription = new OutputParamterDescription("TotalCount", "TotalCount", VariableType.SimpleVariable, new List<MethodParameterDescription>());
            return new TableOperationsMethodDescription("-", "Paging, sorting and filtering data")
            {
                Inputs = new List<InputParameterDescription> { inputTableDescription, inputMethodParameters },
                Outputs = new List<OutputParamterDescription> { outputTableDescription, outputTotalCountDescription }
            };
        }

        /// <summary>
        /// This has the same shape as the plain method plus a PreSearch input described from
        /// List&lt;SharedQuerySearchPredicate&gt;. The identifier must stay "PreSearch", because
        /// PortalTableOperationsMethodDescription finds the input by that string and throws if it
        /// is absent.
        /// </summary>
        private static PortalTableOperationsMethodDescription GetPortalTableOperationsMethod()
        {
            var inputPreSearchParameters = DLLConverter.GetInputParameterDescription("PreSearch", "PreSearch", false, typeof(List<SharedQuerySearchPredicate>), null, BindingFlags.Instance | BindingFlags.Public, null, null);
            var inputQuerySettings = DLLConverter.GetInputParameterDescription("QuerySettings", "QuerySettings", false, typeof(SharedQuerySettings), null, BindingFlags.Instance | BindingFlags.Public, null, null);
            var inputTableDescription = new InputParameterDescription("InputTable", "InputTable", VariableType.TableVariable, new List<MethodParameterDescription>(), true);

            var outputTableDescription = new OutputParamterDescription("OutputTable", "OutputTable", VariableType.TableVariable, new List<MethodParameterDescription>());
            var outputTotalCountDescription = new OutputParamterDescription("TotalCount", "TotalCount", VariableType.SimpleVariable, new List<MethodParameterDescription>());
            return new PortalTableOperationsMethodDescription("-", "Portal Paging, sorting and filtering data")
            {
                Inputs = new List<InputParameterDescription> { inputTableDescription, inputPreSearchParameters, inputQuerySettings },
                Outputs = new List<OutputParamterDescription> { outputTableDescription, outputTotalCountDescription }
            };
        }

        /// <summary>
        /// Builds an operation with no inputs whose only output, Definitions, holds three list
        /// parameters: Operator, Editor and Logic. Each holds one simple parameter per value of its
        /// enum, named by that value's ToString; an enum with four values, for example, yields four
        /// entries under its group.
        /// </summary>
        private static TableOperationsPredefsMethodDescription GetTableOperationsPredefMethod()
        {
            var operators = Enum.GetValues(typeof(SharedQuerySearchOperator))
                                .Cast<SharedQuerySearchOperator>()
                                .Select(parameter => new InputParameterDescription(parameter.ToString(), parameter.ToString(), VariableType.SimpleVariable, new MethodParameterDescription[] { }, true))
                                .ToList();

            var editors = Enum.GetValues(typeof(SharedQuerySearchEditorType))
                              .Cast<SharedQuerySearchEditorType>()
                              .Select(parameter => new InputParameterDescription(parameter.ToString(), parameter.ToString(), VariableType.SimpleVariable, new MethodParameterDescription[] { }, true))
                              .ToList();

            var logics = Enum.GetValues(typeof(SharedQuerySearchLogic))
                              .Cast<SharedQuerySearchLogic>()
                              .Select(parameter => new InputParameterDescription(parameter.ToString(), parameter.ToString(), VariableType.SimpleVariable, new MethodParameterDescription[] { }, true))
                              .ToList();

            // These descriptions are not inputs of the operation; they are reused only as the
            // child structure of the Definitions output.
            var inputParameters = new List<InputParameterDescription>
            {
                new InputParameterDescription("Operator", "Operator", VariableType.ListVariable, operators.Cast<MethodParameterDescription>().ToList(), true),
                new InputParameterDescription("Editor", "Editor", VariableType.ListVariable, editors.Cast<MethodParameterDescription>().ToList(), true),
                new InputParameterDescription("Logic", "Logic", VariableType.ListVariable, logics.Cast<MethodParameterDescription>().ToList(), true)
            };

            var outputDefinition = new OutputParamterDescription("Definitions", "Definitions", VariableType.ListVariable, inputParameters.Cast<MethodParameterDescription>().ToList());

            return new TableOperationsPredefsMethodDescription("-", "Table operations definitions")
            {
                Inputs = new List<InputParameterDescription> { },
                Outputs = new List<OutputParamterDescription> { outputDefinition }
            };
        }

        /// <summary>
        /// Ignores the request and returns the prebuilt tree.
        /// </summary>
        public MetadataContracts.GetRootNodesResponse GetRootNodes(MetadataContracts.GetRootNodesRequest request)
        {
            return new MetadataContracts.GetRootNodesResponse
            {
                ApiTreeNodes = nodes
            };
        }

        /// <summary>
        /// Returns the child list of whatever node the request carries, so it also works for nodes
        /// that did not come from this service.
        /// </summary>
        public MetadataContracts.GetChildNodesResponse GetChildNodes(MetadataContracts.GetChildNodesRequest request)
        {
            return new MetadataContracts.GetChildNodesResponse
            {
                ApiTreeNodes = request.ApiTreeNode.ChildNodes
            };
        }

        public MetadataContracts.GetOperationsResponse GetOperations(MetadataContracts.GetOperationsRequest request)
        {
            return new MetadataContracts.GetOperationsResponse()
            {
                Operations = request.ApiTreeNode.Operations
            };
        }

        /// <summary>
        /// Inputs come before outputs. Union skips any element equal, by the element type's default
        /// equality, to one already added, so an object that appears twice is returned once.
        /// </summary>
        public MetadataContracts.GetParametersResponse GetParameters(MetadataContracts.GetParametersRequest request)
        {
            return new MetadataContracts.GetParametersResponse
            {
                Parameters = request.Operation.Inputs.Union<MethodParameterDescription>(request.Operation.Outputs).ToList()
            };
        }

        /// <summary>
        /// Always an empty sequence, because the iterator yields nothing.
        /// </summary>
        public IEnumerable<Type> ContractTypes
        {
            get { yield break; }
        }
    }
}
