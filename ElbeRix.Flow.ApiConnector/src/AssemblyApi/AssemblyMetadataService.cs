/*
 * Answers API-tree queries by reflecting over .NET classes. Each request rebuilds the whole tree
 * from the root types through BuildTree and BuildNode, so no tree is kept between calls.
 * GetChildNodes, GetOperations and GetParameters then look up the requested node or operation in
 * that fresh tree. BuildNode recurses into nested API classes, passing down the chain of parent
 * nodes, and turns each selected method into an operation with BuildOperation. Method parameters
 * become input descriptions through BuildInput and DLLConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    /// <summary>
    /// The API tree of .NET classes: each public API class (with a [DisplayName] or [ApiMethod] methods) not nested in another
    /// one is a root node, its nested API classes are child nodes, and its selected methods (by default the public ones
    /// it declares itself) are the node's operations. Nodes
    /// without operations anywhere below them are left out.
    /// </summary>
    public class AssemblyMetadataService : IApiConnectorMetadataService
    {
        /// <summary>
        /// Called on every tree build, not at construction, so the root classes are enumerated
        /// again for each request.
        /// </summary>
        private readonly Func<IEnumerable<Type>> rootTypes;
        /// <summary>
        /// Filters the methods found with bindingFlags; only methods it accepts become operations.
        /// </summary>
        private readonly Func<MethodInfo, bool> methodSelectionPredicate;
        /// <summary>
        /// Holds the caller's flags plus Instance and Static, which the constructor adds.
        /// </summary>
        private readonly BindingFlags bindingFlags;
        /// <summary>
        /// Optional; when it is null or returns null, a plain AssemblyMethodDescription is created
        /// instead.
        /// </summary>
        private readonly Func<string, string, bool, AssemblyMethodDescription> operationFactory;

        /// <summary>
        /// Root types are public or nested-public API classes whose declaring type is not itself an
        /// API class; API classes nested in an API class are reached as child nodes instead.
        /// </summary>
        public AssemblyMetadataService(Assembly assembly, Func<MethodInfo, bool> methodSelectionPredicate = null)
            : this(() => assembly.GetTypes().Where(t => (t.IsPublic || t.IsNestedPublic) && IsApiClass(t) && (t.DeclaringType == null || !IsApiClass(t.DeclaringType))),
                   methodSelectionPredicate, BindingFlags.Public, null)
        {
        }

        /// <summary>
        /// Describes one class, using the default method selection and public methods only.
        /// </summary>
        public AssemblyMetadataService(Type type)
            : this(type, null, BindingFlags.Public, null)
        {
        }

        /// <param name="operationFactory">Creates the description of a method (identifier, display name, has side effects).</param>
        public AssemblyMetadataService(Type type, Func<MethodInfo, bool> methodSelectionPredicate, BindingFlags bindingFlags, Func<string, string, bool, AssemblyMethodDescription> operationFactory)
            : this(() => new[] { type }, methodSelectionPredicate, bindingFlags, operationFactory)
        {
        }

        private AssemblyMetadataService(Func<IEnumerable<Type>> rootTypes, Func<MethodInfo, bool> methodSelectionPredicate, BindingFlags bindingFlags, Func<string, string, bool, AssemblyMethodDescription> operationFactory)
        {
            this.rootTypes = rootTypes;
            // Without a predicate, the default declared-method selection of AssemblyApiSource is
            // used.
            this.methodSelectionPredicate = methodSelectionPredicate ?? AssemblyApiSource.MethodSelectionPredicates.DeclaredMethodSelectionPredicate;
            // BindingFlags.Public becomes Public | Instance | Static, so both instance and static
            // methods are listed.
            this.bindingFlags = bindingFlags | BindingFlags.Instance | BindingFlags.Static;
            this.operationFactory = operationFactory;
        }

        /// <summary>
        /// The derived operation types this service creates, alongside the base contracts.
        /// </summary>
        public IEnumerable<Type> ContractTypes
        {
            get
            {
                yield return typeof(AssemblyMethodDescription);
                yield return typeof(AssemblyTriggerDescription);
            }
        }

        /// <summary>The tree is built anew for every request, so callers may change what they get.</summary>
        public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
        {
            return new GetRootNodesResponse { ApiTreeNodes = BuildTree() };
        }

        public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
        {
            // The requested node is looked up by identifier in a freshly built tree; an unknown or
            // null node yields an empty list.
            return new GetChildNodesResponse { ApiTreeNodes = FindNode(request.ApiTreeNode)?.ChildNodes ?? new List<ApiTreeNode>() };
        }

        public GetOperationsResponse GetOperations(GetOperationsRequest request)
        {
            // Same lookup as GetChildNodes; an unknown node has no operations.
            return new GetOperationsResponse { Operations = FindNode(request.ApiTreeNode)?.Operations ?? new List<OperationDescription>() };
        }

        public GetParametersResponse GetParameters(GetParametersRequest request)
        {
            // The operation is matched by global identifier across all nodes; if no operation in
            // the current tree matches, the operation sent with the request is used as it came.
            var globalIdentifier = request.Operation?.GetGlobalIdentifier();
            var operation = AllNodes(BuildTree()).SelectMany(n => n.Operations).FirstOrDefault(o => o.GetGlobalIdentifier() == globalIdentifier)
                            ?? request.Operation;
            var parameters = new List<MethodParameterDescription>();
            // Inputs come first and outputs after them, in one list; a null operation gives an
            // empty list.
            parameters.AddRange(operation?.Inputs ?? Enumerable.Empty<InputParameterDescription>());
            parameters.AddRange(operation?.Outputs ?? Enumerable.Empty<OutputParamterDescription>());
            return new GetParametersResponse { Parameters = parameters };
        }

        private ApiTreeNode FindNode(ApiTreeNode node)
        {
            // Node identifiers are type full names, and the search covers every depth of the tree.
            return node == null ? null : AllNodes(BuildTree()).FirstOrDefault(n => n.Identifier == node.Identifier);
        }

        /// <summary>
        /// Depth-first pre-order: each node is yielded before its descendants.
        /// </summary>
        private static IEnumerable<ApiTreeNode> AllNodes(IEnumerable<ApiTreeNode> nodes)
        {
            foreach (var node in nodes)
            {
                yield return node;
                foreach (var child in AllNodes(node.ChildNodes))
                {
                    yield return child;
                }
            }
        }

        private List<ApiTreeNode> BuildTree()
        {
            // Roots are sorted by display name; a class with no operations anywhere below it comes
            // back null from BuildNode and is dropped.
            return rootTypes().OrderBy(t => DisplayNameOf(t)).Select(t => BuildNode(t, new ParentNode[0])).Where(n => n != null).ToList();
        }

        private ApiTreeNode BuildNode(Type type, ParentNode[] parents)
        {
            // The identifier is the type's full name, and class attributes are read with inherit
            // false, so only attributes on the class itself count.
            var node = new AssemblyApiTreeNode(type.FullName, DisplayNameOf(type))
            {
                Description = type.GetCustomAttribute<DescriptionAttribute>(false)?.Description,
                Icon = type.GetCustomAttribute<TreeIconAttribute>(false)?.IconName,
                HelpLink = type.GetCustomAttribute<HelpLinkAttribute>(false)?.Link,
                ParentNodes = parents
            };
            // The path is the parents plus this node. For a class Inner nested in Outer, Inner's
            // operations and children carry [Outer, Inner] as their parent nodes, while Inner
            // itself carries only [Outer].
            var path = parents.Concat(new[] { new ParentNode { Identifier = node.Identifier, DisplayName = node.DisplayName } }).ToArray();

            // Methods are ordered by the Order of their ApiMethod attribute (0 without one), then
            // by display name.
            node.Operations = type.GetMethods(bindingFlags)
                                  .Where(methodSelectionPredicate)
                                  .OrderBy(m => m.GetCustomAttribute<ApiMethodAttribute>()?.Order ?? 0)
                                  .ThenBy(m => DisplayNameOf(m))
                                  .Select(m => BuildOperation(type, m, node.HelpLink, path))
                                  .ToList();
            // Nested classes, public or not, become children only if they are API classes
            // themselves; each is built with this node's path.
            node.ChildNodes = type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic)
                                  .Where(IsApiClass)
                                  .OrderBy(t => DisplayNameOf(t))
                                  .Select(t => BuildNode(t, path))
                                  .Where(n => n != null)
                                  .ToList();

            // Returning null here prunes empty branches: the parent filters it out, and a parent
            // with nothing left is pruned in turn.
            return node.Operations.Any() || node.ChildNodes.Any() ? node : null;
        }

        private OperationDescription BuildOperation(Type type, MethodInfo method, string parentHelpLink, ParentNode[] path)
        {
            var displayName = DisplayNameOf(method);
            // A method without a HasSideEffects attribute is treated as having side effects.
            var hasSideEffects = method.GetCustomAttribute<HasSideEffectsAttribute>()?.HasSideEffects ?? true;
            // Recorded for every parameter, including CancellationToken parameters, which are left
            // out of the inputs below.
            var parameterTypeNames = method.GetParameters().Select(p => p.ParameterType.FullName).ToArray();
            OperationDescription operation;
            // Trigger methods always get a trigger description and never go through
            // operationFactory.
            if (method.GetCustomAttribute<ApiTriggerAttribute>() != null)
            {
                operation = new AssemblyTriggerDescription(method.Name, displayName)
                {
                    DeclaringTypeName = type.FullName,
                    MethodName = method.Name,
                    ParameterTypeNames = parameterTypeNames
                };
            }
            else
            {
                // The factory may return null, in which case a default description is made; either
                // way the method's identity is then filled in.
                var description = operationFactory?.Invoke(method.Name, displayName, hasSideEffects) ?? new AssemblyMethodDescription(method.Name, displayName, hasSideEffects);
                description.DeclaringTypeName = type.FullName;
                description.MethodName = method.Name;
                description.ParameterTypeNames = parameterTypeNames;
                operation = description;
            }

            var helpLink = method.GetCustomAttribute<HelpLinkAttribute>();
            operation.HasSideEffects = hasSideEffects;
            operation.Description = method.GetCustomAttribute<DescriptionAttribute>()?.Description;
            operation.Icon = method.GetCustomAttribute<TreeIconAttribute>()?.IconName;
            // Without its own HelpLink, a method takes the class link. With AppendToParent, the
            // method link is appended to the class link: a parent "A" and a method link "B" give
            // "AB".
            operation.HelpLink = helpLink == null ? parentHelpLink : (helpLink.AppendToParent ? parentHelpLink + helpLink.Link : helpLink.Link);
            operation.ParentNodes = path;
            var failures = method.GetCustomAttributes<CanFailWithAttribute>().ToList();
            if (failures.Any())
            {
                // Several attributes with the same error code keep the description of the first
                // one.
                operation.FailureCodes = failures.GroupBy(f => f.ErrorCode).ToDictionary(g => g.Key, g => g.First().Description);
            }

            // CancellationToken parameters are not offered as inputs.
            operation.Inputs = method.GetParameters().Where(p => p.ParameterType != typeof(CancellationToken)).Select(BuildInput).ToList();
            // The return type is first passed through UnwrapTaskType; void gives no outputs, and
            // any other type gives one output named ResultIdentifier.
            var returnType = AssemblyApiSource.UnwrapTaskType(method.ReturnType);
            operation.Outputs = returnType == typeof(void)
                ? new List<OutputParamterDescription>()
                : new List<OutputParamterDescription> { DLLConverter.GetOutputParamterDescription(AssemblyApiSource.ResultIdentifier, AssemblyApiSource.ResultIdentifier, returnType) };
            return operation;
        }

        private static InputParameterDescription BuildInput(ParameterInfo parameter)
        {
            // Reflection reports DBNull as the default of a parameter that has none, so DBNull is
            // treated as no default.
            var defaultValue = parameter.HasDefaultValue && !(parameter.DefaultValue is DBNull) ? parameter.DefaultValue : null;
            // An input is mandatory exactly when the parameter is not optional; a parameter with a
            // C# default value is therefore not mandatory.
            var input = DLLConverter.GetInputParameterDescription(
                parameter.Name,
                parameter.GetCustomAttribute<ParameterDisplayNameAttribute>()?.DisplayName ?? parameter.Name,
                !parameter.IsOptional,
                parameter.ParameterType,
                null,
                BindingFlags.Instance | BindingFlags.Public,
                parameter.GetCustomAttribute<ParameterPatternAttribute>()?.Pattern,
                parameter.GetCustomAttribute<DescriptionAttribute>()?.Description);

            if (defaultValue != null)
            {
                // The default is kept as text and also preset as a constant runtime value, so an
                // untouched input starts with it.
                input.DefaultValue = DLLConverter.ConvertSimple(typeof(string), defaultValue) as string;
                input.RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, defaultValue);
            }

            var mapping = parameter.GetCustomAttribute<ConfigurationMappingAttribute>();
            if (mapping != null)
            {
                input.ConfigurationMapping = mapping.Path;
                // A ConfigurationMapping attribute sets the path that AssemblyCaller reads from
                // the connector configuration.
                input.CanBeConfigurationReference = true;
            }

            var defaultMode = parameter.GetCustomAttribute<DefaultRuntimeModeAttribute>();
            if (defaultMode != null)
            {
                // Overrides whatever mode the input had so far, including one set from a default
                // value above.
                input.RuntimeValue.Mode = defaultMode.Mode;
            }

            return input;
        }

        /// <summary>A class of the tree: one with a [DisplayName], or one declaring [ApiMethod]/[ApiTrigger] methods.</summary>
        private static bool IsApiClass(Type type)
        {
            // Only the class's own DisplayName attribute and the methods it declares itself count;
            // inherited ones do not make a class an API class.
            return type.IsClass && (type.GetCustomAttribute<DisplayNameAttribute>(false) != null
                || type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
                       .Any(m => m.GetCustomAttribute<ApiMethodAttribute>() != null || m.GetCustomAttribute<ApiTriggerAttribute>() != null));
        }

        private static string DisplayNameOf(MemberInfo member)
        {
            // The DisplayName attribute on the member itself wins; otherwise the plain member name
            // is used.
            return member.GetCustomAttribute<DisplayNameAttribute>(false)?.DisplayName ?? member.Name;
        }
    }
}
