/*
 * Supplies metadata for building calls against a database: a tree of modules and their logical
 * units, the methods of one logical unit, and the parameters of one method. Each list is read with
 * SQL text loaded from embedded resources. Every public entry point reads IFSConfiguration and
 * takes one of two routes. It either hands the request to an OwnDomainMetadataService inside a
 * separate AppDomain, passing request and response as NetDataContractSerializer XML strings, or it
 * runs in the current domain with a temporary AssemblyResolve handler that maps assembly names to
 * configured file paths. Both routes end in the matching Internal* method, which creates a new
 * connection for each query through GetConnection. Nested argument types are resolved recursively,
 * and standard logical unit methods are built from table column comments instead of procedure
 * arguments.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.Configuration;
using ElbeRix.Flow.Connector.IFSApplications10.Contracts;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Text;
using ADONetProvider = Ifs.Fnd.Data.ADONetProvider;
using FndConnection = Ifs.Fnd.AccessProvider.FndConnection;
using MetadataService = ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
    /// <summary>
    /// The five query fields hold resource text filled by the constructor; after that the methods
    /// only read them.
    /// </summary>
    public class IFS10MetadataService : IApiConnectorMetadataService
    {
        /// <summary>
        /// Each field holds the full text of one embedded query script; the constructor fills all
        /// five or throws.
        /// </summary>
        private string rootNodesQuery;
        private string logicalNodesQuery;
        private string methodsQuery;
        private string parameterQuery;
        private string complexPartsQuery;

        /// <summary>
        /// Loading happens here, so a missing resource fails at construction, including when
        /// OwnDomainMetadataService creates its own instance inside the other domain.
        /// </summary>
        public IFS10MetadataService()
        {
            LoadQueries();
        }

        /// <summary>
        /// Reads an embedded resource of this assembly as text. GetManifestResourceStream returns
        /// null for an unknown name, which falls through to the exception carrying the requested
        /// name.
        /// </summary>
        private static string LoadQuery(string querySource)
        {
            using (var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(querySource))
            {
                if (resource != null)
                {
                    using (var queryReader = new StreamReader(resource))
                    {
                        return queryReader.ReadToEnd();
                    }
                }
            }
            throw new MissingManifestResourceException(querySource);
        }

        private void LoadQueries()
        {

            // Resource names are the assembly's default namespace, the folder and the file name
            // joined by dots, so moving or renaming a .plsql file means changing the matching
            // string here.
            var queryBase = "ElbeRix.Flow.Connector.IFSApplications10.Metadata_Queries.";

            this.rootNodesQuery = IFS10MetadataService.LoadQuery(queryBase + "GetModules.plsql");
            this.logicalNodesQuery = IFS10MetadataService.LoadQuery(queryBase + "GetLogicalUnits.plsql");
            this.methodsQuery = IFS10MetadataService.LoadQuery(queryBase + "GetMethods.plsql");
            this.parameterQuery = IFS10MetadataService.LoadQuery(queryBase + "GetParameters.plsql");
            this.complexPartsQuery = IFS10MetadataService.LoadQuery(queryBase + "GetComplexParts.plsql");
        }

        /// <summary>
        /// A null configuration forces the separate-domain route, which guarantees that the
        /// in-domain route below never dereferences a null config. When a config exists, the
        /// separate domain is created from its assembly paths, otherwise by the provider's default.
        /// </summary>
        public MetadataService.GetRootNodesResponse GetRootNodes(MetadataService.GetRootNodesRequest request)
        {
            var config = IFSConfiguration.LoadFromFile();
            var needOwnAppDomain = config == null || config.OwnAppDomainRequired;

            if (needOwnAppDomain)
            {
                var domain = config != null
                    ? AppDomainProvider.GetIFS10Domain(config.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFSApplications10))
                    : AppDomainProvider.GetIFS10Domain();

                // CreateInstanceAndUnwrap constructs the object inside the other domain. Because
                // the type derives from MarshalByRefObject the caller gets a proxy, and every call
                // on it runs in that domain.
                var type = typeof(OwnDomainMetadataService);
                var ifs10Service =
                    (OwnDomainMetadataService)domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName ?? throw new InvalidOperationException());
                // The request is turned into an XML string so that only a string crosses the
                // domain boundary. NetDataContractSerializer records full type names, so derived
                // node and description types come through as themselves.
                var serializer = new NetDataContractSerializer();
                string requestXML;
                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, request);
                    requestXML = Encoding.UTF8.GetString(stream.ToArray());
                }
                // Of the four cross-domain calls, only this one also receives a query text.
                var responseXml = ifs10Service.GetRootNodes(requestXML, rootNodesQuery);

                using (MemoryStream stream =
                    new MemoryStream(Encoding.UTF8.GetBytes(responseXml)))
                {
                    stream.Position = 0;
                    // as yields null instead of throwing if the XML deserializes to some other
                    // type.
                    return serializer.ReadObject(stream) as MetadataService.GetRootNodesResponse;
                }
            }

            // Holds the detach step; it stays null if an exception occurs before the handler is
            // attached, and the finally block then has nothing to undo.
            Action cleanupAction = null;
            try
            {
                // Maps a simple assembly name to a file path; the handler below looks names up in
                // this dictionary.
                var assemblyPaths = config.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFSApplications10);
                ResolveEventHandler resolveHandler = null;
                // The handler refers to itself so it can detach itself. The detaching action is
                // recorded as soon as the handler is attached, so the finally block always removes
                // it at the end of this call.
                resolveHandler = (sender, args) =>
                {
                    cleanupAction = () => { AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler; };

                    // args.Name is a full display name such as "Some.Library, Culture=neutral,
                    // PublicKeyToken=null", and only the part before the first comma,
                    // "Some.Library", is used as the key. Returning null for an unknown name lets
                    // other handlers or the normal load failure take over.
                    if (!assemblyPaths.ContainsKey(args.Name.Split(',')[0]))
                    {
                        return null;
                    }
                    // A key that is present but maps to a null path throws instead of returning
                    // null. Assembly.LoadFile loads from exactly the path given.
                    return Assembly.LoadFile(assemblyPaths[args.Name.Split(',')[0]] ?? throw new Exception("Failed to locate IFS assembly"));
                };
                AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
                cleanupAction = () => { AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler; };
                // The handler stays attached only while this call runs, so any assembly load
                // triggered inside InternalGetRootNodes can be resolved from the configured paths.
                return InternalGetRootNodes(request);
            }
            finally
            {
                cleanupAction?.Invoke();
            }

        }

        /// <summary>
        /// Follows the same two routes as GetRootNodes; only the request type, the response type
        /// and the cross-domain method differ. A change to the routing has to be made in all four
        /// public methods.
        /// </summary>
        public MetadataService.GetChildNodesResponse GetChildNodes(MetadataService.GetChildNodesRequest request)
        {
            var config = IFSConfiguration.LoadFromFile();
            var needOwnAppDomain = config == null || config.OwnAppDomainRequired;

            if (needOwnAppDomain)
            {
                var domain = config != null
                    ? AppDomainProvider.GetIFS10Domain(config.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFSApplications10))
                    : AppDomainProvider.GetIFS10Domain();

                var type = typeof(OwnDomainMetadataService);
                var ifs10Service =
                    (OwnDomainMetadataService)domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName ?? throw new InvalidOperationException());
                var serializer = new NetDataContractSerializer();
                string requestXML;
                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, request);
                    requestXML = Encoding.UTF8.GetString(stream.ToArray());
                }
                var responseXml = ifs10Service.GetChildNodes(requestXML);

                using (MemoryStream stream =
                    new MemoryStream(Encoding.UTF8.GetBytes(responseXml)))
                {
                    stream.Position = 0;
                    return serializer.ReadObject(stream) as MetadataService.GetChildNodesResponse;
                }
            }

            Action cleanupAction = null;
            try
            {
                var assemblyPaths = config.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFSApplications10);
                ResolveEventHandler resolveHandler = null;
                // Same self-detaching resolver as in GetRootNodes. It is rebuilt on each call
                // because it captures this call's assemblyPaths and cleanupAction.
                resolveHandler = (sender, args) =>
                {
                    cleanupAction = () => { AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler; };

                    if (!assemblyPaths.ContainsKey(args.Name.Split(',')[0]))
                    {
                        return null;
                    }
                    return Assembly.LoadFile(assemblyPaths[args.Name.Split(',')[0]] ?? throw new Exception("Failed to locate IFS assembly"));
                };
                AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
                cleanupAction = () => { AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler; };
                return InternalGetChildNodes(request);
            }
            finally
            {
                cleanupAction?.Invoke();
            }
        }

        /// <summary>
        /// Same routing as GetRootNodes, ending in InternalGetOperations.
        /// </summary>
        public MetadataService.GetOperationsResponse GetOperations(MetadataService.GetOperationsRequest request)
        {
            var config = IFSConfiguration.LoadFromFile();
            var needOwnAppDomain = config == null || config.OwnAppDomainRequired;

            if (needOwnAppDomain)
            {
                var domain = config != null
                    ? AppDomainProvider.GetIFS10Domain(config.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFSApplications10))
                    : AppDomainProvider.GetIFS10Domain();

                var type = typeof(OwnDomainMetadataService);
                var ifs10Service =
                    (OwnDomainMetadataService)domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName ?? throw new InvalidOperationException());
                var serializer = new NetDataContractSerializer();
                string requestXML;
                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, request);
                    requestXML = Encoding.UTF8.GetString(stream.ToArray());
                }
                var responseXml = ifs10Service.GetOperations(requestXML);

                using (MemoryStream stream =
                    new MemoryStream(Encoding.UTF8.GetBytes(responseXml)))
                {
                    stream.Position = 0;
                    return serializer.ReadObject(stream) as MetadataService.GetOperationsResponse;
                }
            }

            Action cleanupAction = null;
            try
            {
                var assemblyPaths = config.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFSApplications10);
                ResolveEventHandler resolveHandler = null;
                resolveHandler = (sender, args) =>
                {
                    cleanupAction = () => { AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler; };

                    if (!assemblyPaths.ContainsKey(args.Name.Split(',')[0]))
                    {
                        return null;
                    }
                    return Assembly.LoadFile(assemblyPaths[args.Name.Split(',')[0]] ?? throw new Exception("Failed to locate IFS assembly"));
                };
                AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
                cleanupAction = () => { AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler; };
                return InternalGetOperations(request);
            }
            finally
            {
                cleanupAction?.Invoke();
            }
        }

        /// <summary>
        /// Same routing as GetRootNodes, ending in InternalGetParameters. On the separate-domain
        /// route a failure comes back as IFSExectionFailureException carrying only the original
        /// message.
        /// </summary>
        public MetadataService.GetParametersResponse GetParameters(MetadataService.GetParametersRequest request)
        {
            var config = IFSConfiguration.LoadFromFile();
            var needOwnAppDomain = config == null || config.OwnAppDomainRequired;

            if (needOwnAppDomain)
            {
                var domain = config != null
                    ? AppDomainProvider.GetIFS10Domain(config.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFSApplications10))
                    : AppDomainProvider.GetIFS10Domain();

                var type = typeof(OwnDomainMetadataService);
                var ifs10Service =
                    (OwnDomainMetadataService)domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName ?? throw new InvalidOperationException());
                var serializer = new NetDataContractSerializer();
                string requestXML;
                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, request);
                    requestXML = Encoding.UTF8.GetString(stream.ToArray());
                }
                var responseXml = ifs10Service.GetParameters(requestXML);

                using (MemoryStream stream =
                    new MemoryStream(Encoding.UTF8.GetBytes(responseXml)))
                {
                    stream.Position = 0;
                    return serializer.ReadObject(stream) as MetadataService.GetParametersResponse;
                }
            }

            Action cleanupAction = null;
            try
            {
                var assemblyPaths = config.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFSApplications10);
                ResolveEventHandler resolveHandler = null;
                resolveHandler = (sender, args) =>
                {
                    cleanupAction = () => { AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler; };

                    if (!assemblyPaths.ContainsKey(args.Name.Split(',')[0]))
                    {
                        return null;
                    }
                    return Assembly.LoadFile(assemblyPaths[args.Name.Split(',')[0]] ?? throw new Exception("Failed to locate IFS assembly"));
                };
                AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
                cleanupAction = () => { AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler; };
                return InternalGetParameters(request);
            }
            finally
            {
                cleanupAction?.Invoke();
            }
        }

        /// <summary>
        /// Yields, on each enumeration, the eleven connector-specific types that this service
        /// creates or uses in requests and responses in place of the general API contract types.
        /// </summary>
        public IEnumerable<Type> ContractTypes
        {
            get
            {
                yield return typeof(IFSOutputParameterDescription);
                yield return typeof(IFSEnumerationValue);
                yield return typeof(IFSFunctionCallDescription);
                yield return typeof(IFSInputParameterDescription);
                yield return typeof(IFSLogicalUnitStandardMethodDescription);
                yield return typeof(IFSOperation);
                yield return typeof(IFSOperationDescription);
                yield return typeof(IFSParameterArgumentType);
                yield return typeof(IFSProcedureCallDescription);
                yield return typeof(LogicalUnitNode);
                yield return typeof(ModuleNode);
            }
        }

        /// <summary>
        /// Builds a new provider connection for each query from the request's configuration
        /// dictionary, converted to the typed connector configuration. Only
        /// MetadataADOConnectionString is used here; GetEnumeration connects with the separate
        /// server and user settings instead.
        /// </summary>
        private DbConnection GetConnection(Dictionary<string, string> config)
        {
            var connectorConfiguration = ConnectorConfiguration.FromDictionary<IFSConnectorConfiguration>(config);

            var connection = new ADONetProvider.FndAPConnection();
            try
            {
                connection.ConnectionString = connectorConfiguration.MetadataADOConnectionString;
            }
            catch
            { }

            return connection;
        }

        /// <summary>
        /// Turns a query column's text into an int, with 0 for anything Int32.TryParse rejects. For
        /// example, "12" gives 12, while "", "abc", null and "99999999999" (beyond Int32 range) all
        /// give 0. Callers rely on 0 to drop nodes whose count could not be read.
        /// </summary>
        private int ParseToIntReturnZeroIfNotParsable(string position)
        {
            int maxArgumentSequence;

            if (!Int32.TryParse(position, out maxArgumentSequence))
            {
                return 0;
            }
            return maxArgumentSequence;
        }

        /// <summary>
        /// Columns 0 and 1 of each row go to the ModuleNode constructor, and column 2 is the
        /// logical unit count. Modules whose count is 0, including counts that could not be parsed,
        /// are left out of the tree.
        /// </summary>
        private MetadataService.GetRootNodesResponse InternalGetRootNodes(MetadataService.GetRootNodesRequest request)
        {
            var modulesAndLuNumbers = Ora.Query(GetConnection(request.Configuration), this.rootNodesQuery, reader => new ModuleNode(reader.GetString(0), reader.GetString(1))
            {
                NumberOfLogicalUnits = ParseToIntReturnZeroIfNotParsable(reader[2].ToString()),
            });

            return new MetadataService.GetRootNodesResponse { ApiTreeNodes = new List<ApiTreeNode>(modulesAndLuNumbers.Where(r => r.NumberOfLogicalUnits > 0)) };
        }

        private MetadataService.GetChildNodesResponse InternalGetChildNodes(MetadataService.GetChildNodesRequest request)
        {
            // Only modules have children; any other node type, or a null node, gives an empty list
            // instead of an error.
            var selectedModule = request.ApiTreeNode as ModuleNode;
            if (selectedModule == null)
            {
                return new MetadataService.GetChildNodesResponse
                {
                    ApiTreeNodes = new List<ApiTreeNode>(),
                };
            }

            // The module identifier is passed along with the query. Each logical unit records the
            // module as its single parent node so later steps can rebuild the path. Units whose
            // method count is 0 or could not be parsed are dropped.
            var modulesAndLuNumbers = Ora.Query(GetConnection(request.Configuration), this.logicalNodesQuery, reader => new LogicalUnitNode(reader.GetString(0), reader.GetString(1))
                {
                    ParentNodes = new[] { new ParentNode { Identifier = selectedModule.Identifier, DisplayName = selectedModule.DisplayName } },
                    NumberOfMethods = this.ParseToIntReturnZeroIfNotParsable(reader[2].ToString()),
                }, selectedModule.Identifier);

            return new MetadataService.GetChildNodesResponse { ApiTreeNodes = new List<ApiTreeNode>(modulesAndLuNumbers.Where(r => r.NumberOfMethods > 0)) };
        }

        private MetadataService.GetOperationsResponse InternalGetOperations(MetadataService.GetOperationsRequest request)
        {
            // Holds the whole selected tree node. Its Identifier selects the methods, and its
            // ParentNodes are extended for every operation built below.
            var logicalUnitIdentifier = request.ApiTreeNode; 

            // Each row gives package, method name, method type and version, in that order. Methods
            // named exactly "Init" (case-sensitive) are removed before duplicates are looked for.
            var methodInfos = Ora.Query(GetConnection(request.Configuration), this.methodsQuery, reader => new IFSMethodInfo
            {
                PackageName = reader[0].ToString(),
                MethodName = reader[1].ToString(),
                MethodType = reader[2].ToString(),
                Version = reader[3].ToString(),
            }, logicalUnitIdentifier.Identifier)
                .Where(m => !m.MethodName.Equals("Init"))
                .ToList();
            // Collects method names that occur in more than one package so they can be told apart.
            // For example, "Get_Info" in packages A_API and B_API becomes "Get_Info (A_API)" and
            // "Get_Info (B_API)", while a name found only once keeps its plain form.
            var duplicates = methodInfos
                .GroupBy(x => x.MethodName)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key)
                .ToList();

            // The renaming happens before classification. A duplicated "New__" therefore becomes
            // "New__ (PKG)" and is classified by its method type, not as a standard method. The
            // renamed value is also what the description constructors below receive.
            methodInfos.ForEach(m =>
            {
                if (duplicates.Contains(m.MethodName))
                {
                    m.MethodName = m.MethodName + " (" + m.PackageName + ")";
                }
            });

            return new MetadataService.GetOperationsResponse
            {
                Operations = new List<OperationDescription>(methodInfos.Select(methodInfo =>
                {
                    // Each method becomes one of three description types. All of them share the
                    // package, the possibly renamed name and the version, plus a parent path built
                    // from the logical unit's parents and a node for the logical unit itself.
                    var ifsOperation = GetIFSOperation(methodInfo.MethodName, methodInfo.MethodType);

                    if (ifsOperation == IFSOperation.PackageFunctionCall)
                    {
                        return new IFSFunctionCallDescription(methodInfo.PackageName, methodInfo.MethodName, methodInfo.MethodName)
                        {
                            Icon = "icon-function",
                            ParentNodes = logicalUnitIdentifier.ParentNodes.And(new ParentNode { Identifier = logicalUnitIdentifier.Identifier, DisplayName = logicalUnitIdentifier.DisplayName }).ToArray(),
                            Version = methodInfo.Version,
                        }.Cast<IFSOperationDescription>();
                    }
                    if (ifsOperation == IFSOperation.LogicalUnitStandardMethod)
                    {
                        return new IFSLogicalUnitStandardMethodDescription(methodInfo.PackageName, methodInfo.MethodName, methodInfo.MethodName)
                        {
                            Icon = "icon-procedure",
                            ParentNodes = logicalUnitIdentifier.ParentNodes.And(new ParentNode { Identifier = logicalUnitIdentifier.Identifier, DisplayName = logicalUnitIdentifier.DisplayName }).ToArray(),
                            Version = methodInfo.Version,
                        }.Cast<IFSOperationDescription>();
                    }
                    return new IFSProcedureCallDescription(methodInfo.PackageName, methodInfo.MethodName, methodInfo.MethodName)
                    {
                        Icon = "icon-procedure",
                        ParentNodes = logicalUnitIdentifier.ParentNodes.And(new ParentNode { Identifier = logicalUnitIdentifier.Identifier, DisplayName = logicalUnitIdentifier.DisplayName }).ToArray(),
                        Version = methodInfo.Version,
                    }.Cast<IFSOperationDescription>();
                })),
            };
        }

        /// <summary>
        /// The three exact names New__, Modify__ and Remove__ take precedence over the method type.
        /// Otherwise "FUNCTION" gives a function call, "PROCEDURE" gives a procedure, and any other
        /// type text, empty included, also gives a function call. For example, ("Get_Name",
        /// "FUNCTION") gives PackageFunctionCall and ("Remove__", "PROCEDURE") gives
        /// LogicalUnitStandardMethod. All comparisons are case-sensitive.
        /// </summary>
        private static IFSOperation GetIFSOperation(string name, string operationType)
        {
            if (name == "New__" || name == "Modify__" || name == "Remove__")
            {
                return IFSOperation.LogicalUnitStandardMethod;
            }
            switch (operationType)
            {
                case "FUNCTION":
                    return IFSOperation.PackageFunctionCall;

                case "PROCEDURE":
                    return IFSOperation.Procedure;

                default:
                    return IFSOperation.PackageFunctionCall;
            }
        }

        private MetadataService.GetParametersResponse InternalGetParameters(MetadataService.GetParametersRequest request)
        {
            // The pattern test is false for a null operation as well as for other description
            // types, so both end in the exception.
            if (!(request.Operation is IFSOperationDescription methodDescription))
            {
                throw new ProgrammerSanityException("Invalid node for IFS connector");
            }

            return new MetadataService.GetParametersResponse
            {
                Parameters = new List<MethodParameterDescription>(this.GetParameters(request.Configuration, methodDescription, this.parameterQuery, this.complexPartsQuery)),
            };
        }

        private IEnumerable<MethodParameterDescription> GetParameters(
            Dictionary<string, string> requestConfiguration,
            IFSOperationDescription methodDescription,
            string parameterQuery,
            string complexPartsQuery)
        {
            // Each parameter row carries eight text columns, and package, method identifier and
            // version are passed along with the query. Every value is read through ToString, so
            // the filters below compare strings.
            var parameters = Ora.Query(GetConnection(requestConfiguration), parameterQuery, reader => new
            {
                argumentName = reader[0].ToString(),
                dataType = reader[1].ToString(),
                inOut = reader[2].ToString(),
                argumentSequence = reader[3].ToString(),
                position = reader[4].ToString(),
                argumentType = reader[5].ToString(),
                complexType = reader[6].ToString(),
                argumentLevel = reader[7].ToString()
            }, methodDescription.PackageName, methodDescription.Identifier, methodDescription.Version).ToList();

            // Standard methods take their parameters from table column metadata instead of from
            // the argument rows above.
            if (methodDescription is IFSLogicalUnitStandardMethodDescription luStandardMethod)
            {
                return GetLuStandardMethodParameters(requestConfiguration, luStandardMethod);
            }

            // Inputs are rows whose direction text contains "IN" in any case, and outputs are
            // those containing "OUT". "IN OUT" meets both tests, so it is selected as an input and
            // as an output. A complex type of ".." marks a plain value; anything else may carry
            // nested contents. The trailing false fills the slot that
            // FieldToIFSInputParameterDescription fills from IsMandatory.
            return parameters
                .Where(p => p.inOut.IndexOf("IN", StringComparison.OrdinalIgnoreCase) > -1)
                .Select(p => (MethodParameterDescription)new IFSInputParameterDescription(p.argumentName, p.argumentName, p.complexType == ".." ? Engine.Model.Variables.WorkflowVariable.VariableType.Value : Engine.Model.Variables.WorkflowVariable.VariableType.ComplexOrValue, new MethodParameterDescription[] { }, false)
                {
                    // ArgumentType is Parameter only when the column equals "parameter" ignoring
                    // case; every other value, empty included, becomes ReturnValue. Position falls
                    // back to 0 when the text cannot be parsed.
                    InOut = p.inOut,
                    OracleDbType = p.dataType,
                    DotNetType = TypeConversion.DbTypeToDotNetType(TypeConversion.OracleDbTypeAsStringToDbType(p.dataType)),
                    ArgumentSequence = p.argumentSequence,
                    ArgumentType = p.argumentType.Equals("parameter", StringComparison.OrdinalIgnoreCase) ? IFSParameterArgumentType.Parameter : IFSParameterArgumentType.ReturnValue,
                    Position = ParseToIntReturnZeroIfNotParsable(p.position),
                    ComplexType = p.complexType,
                    ComplexContents = GetComplexInputContents(requestConfiguration, p.complexType, methodDescription.PackageName, methodDescription.Identifier, methodDescription.Version, p.argumentLevel, p.argumentSequence, complexPartsQuery).ToList()
                })
                .Union(parameters
                    .Where(p => p.inOut.IndexOf("OUT", StringComparison.OrdinalIgnoreCase) > -1)
                    .Select(p => (MethodParameterDescription)new IFSOutputParameterDescription(p.argumentName, p.argumentName, p.complexType == ".." ? Engine.Model.Variables.WorkflowVariable.VariableType.Value : Engine.Model.Variables.WorkflowVariable.VariableType.ComplexOrValue, new MethodParameterDescription[] { })
                    {
                        // Output descriptions mirror the inputs but take their nested contents
                        // from GetComplexOutputContents. Each complex parameter therefore costs
                        // one more query for each nesting level.
                        InOut = p.inOut,
                        OracleDbType = p.dataType,
                        DotNetType = TypeConversion.DbTypeToDotNetType(TypeConversion.OracleDbTypeAsStringToDbType(p.dataType)),
                        ArgumentSequence = p.argumentSequence,
                        ArgumentType = p.argumentType.Equals("parameter", StringComparison.OrdinalIgnoreCase) ? IFSParameterArgumentType.Parameter : IFSParameterArgumentType.ReturnValue,
                        Position = ParseToIntReturnZeroIfNotParsable(p.position),
                        ComplexType = p.complexType,
                        ComplexContents = GetComplexOutputContents(requestConfiguration, p.complexType, methodDescription.PackageName, methodDescription.Identifier, methodDescription.Version, p.argumentLevel, p.argumentSequence, complexPartsQuery).ToList<MethodParameterDescription>()
                    }))
                .ToList();
        }

        /// <summary>
        /// Builds parameters for New__, Modify__ and Remove__ from the column comments of the table
        /// behind the logical unit, not from procedure arguments. The checks run in the order New,
        /// Remove, Modify, and the first flag that is set decides.
        /// </summary>
        private IEnumerable<MethodParameterDescription> GetLuStandardMethodParameters(
            Dictionary<string, string> requestConfiguration,
            IFSLogicalUnitStandardMethodDescription luStandardMethod)
        {
            // Returns each commented column that does not match '%_DB'. The third column is 1 when
            // a sibling column named <column>_DB has a comment row and 0 otherwise; :p1 is the
            // table name.
            const string query = @"select ucc.column_name,
       ucc.comments,
       nvl((select 1 from sys.user_col_comments ucc2 where ucc2.table_name = ucc.table_name and ucc2.column_name = ucc.column_name || '_DB'), 0)
  from sys.user_col_comments ucc
 where ucc.table_name = :p1
   and ucc.comments is not null
   and ucc.column_name not like '%_DB'";

            // The package name with "_API" removed serves as the table name; for example,
            // "CUSTOMER_ORDER_API" gives "CUSTOMER_ORDER".
            var fields = Ora.Query(
                GetConnection(requestConfiguration),
                query,
                reader =>
                {
                    // The column comment is parsed by IFSUtil for prompt, column flags, data type,
                    // reference and enumeration. When no prompt is found, the column name doubles
                    // as the display name. ValueListLu is filled only when the _DB sibling exists.
                    var comment = reader.GetString(1);
                    return new IFSUtil.Field
                    {
                        Id = reader.GetString(0),
                        Name = IFSUtil.GetPrompt(comment) ?? reader.GetString(0),
                        ColumnInfo = IFSUtil.GetColumnInfo(comment),
                        DBType = IFSUtil.GetDataType(comment),
                        ParameterName = IFSUtil.GetParameterName(reader.GetString(0)),
                        HasValueList = reader[2].ToString() == "1",
                        ValueListLu = reader[2].ToString() == "1" ? IFSUtil.GetRef(comment) : null,
                        EnumerationName = IFSUtil.GetEnumeration(comment)
                    };
                },
                luStandardMethod.PackageName.Replace("_API", "")).ToList();

            // The key fields are wrapped into one complex, mandatory "Key" input, and each key
            // field inside it is forced to mandatory whatever its column flags say.
            if (luStandardMethod.IsNew)
            {
                var keyInputParameter =
                    new IFSInputParameterDescription("New__Key", "Key", Engine.Model.Variables.WorkflowVariable.VariableType.ComplexOrValue, fields.Where(f => f.ColumnInfo.IsKey).Select(f => FieldToIFSInputParameterDescription(requestConfiguration, f)).ToList<MethodParameterDescription>(), true);
                keyInputParameter.ComplexContents.OfType<IFSInputParameterDescription>().ForEach(description =>
                {
                    description.IsMandatory = true;
                });

                // Insertable non-key fields follow as separate inputs, sorted by display name.
                var inputs = fields.Where(field => field.ColumnInfo.IsInsertable && !field.ColumnInfo.IsKey)
                    .OrderBy(f => f.Name)
                    .Select(f => FieldToIFSInputParameterDescription(requestConfiguration, f));

                // Every field, key or not, is offered as a string output whose display text is
                // "Name [ID]".
                var outputs = fields.OrderBy(f => f.Name)
                                .Select(field => new IFSOutputParameterDescription(field.Id, $"{field.Name} [{field.Id}]", Engine.Model.Variables.WorkflowVariable.VariableType.Value, null)
                                {
                                    OracleDbType = "VARCHAR2",
                                    DotNetType = typeof(string)
                                }).ToList();

                // Each insert goes to index 0, so after all three the list starts with OBJID,
                // OBJVERSION and INFO_, followed by the sorted fields.
                outputs.Insert(0, new IFSOutputParameterDescription("INFO_", "INFO_", Engine.Model.Variables.WorkflowVariable.VariableType.Value, new MethodParameterDescription[] { }));
                outputs.Insert(0, new IFSOutputParameterDescription("OBJVERSION", "OBJVERSION", Engine.Model.Variables.WorkflowVariable.VariableType.Value, new MethodParameterDescription[] { }));
                outputs.Insert(0, new IFSOutputParameterDescription("OBJID", "OBJID", Engine.Model.Variables.WorkflowVariable.VariableType.Value, new MethodParameterDescription[] { }));

                // The result order is the Key input, then the other inputs, then the outputs.
                return new[] { keyInputParameter }.Union<MethodParameterDescription>(inputs.Union<MethodParameterDescription>(outputs));
            }
            if (luStandardMethod.IsRemove)
            {
                // Removal needs only the key fields, each built as an input description despite
                // the variable name, followed by a single removeSuccesful output.
                var maybeOutputs = fields.Where(field => field.ColumnInfo.IsKey)
                    .OrderBy(f => f.Name)
                    .Select(f => FieldToIFSInputParameterDescription(requestConfiguration, f));

                var inputs = new List<IFSOutputParameterDescription>
                {
                    new IFSOutputParameterDescription("removeSuccesful", "removeSuccesful", Engine.Model.Variables.WorkflowVariable.VariableType.Value, new MethodParameterDescription[] { })
                };

                return maybeOutputs.Union<MethodParameterDescription>(inputs);
            }
            if (luStandardMethod.IsModify)
            {
                // Same Key parameter as for New__, under the name Modify__Key; the remaining
                // inputs are the updateable non-key fields.
                var keyInputParameter =
                    new IFSInputParameterDescription("Modify__Key", "Key", Engine.Model.Variables.WorkflowVariable.VariableType.ComplexOrValue, fields.Where(f => f.ColumnInfo.IsKey).Select(f => FieldToIFSInputParameterDescription(requestConfiguration, f)).ToList<MethodParameterDescription>(), true);
                keyInputParameter.ComplexContents.OfType<IFSInputParameterDescription>().ForEach(description =>
                {
                    description.IsMandatory = true;
                });

                var inputs = fields.Where(field => field.ColumnInfo.IsUpdateable && !field.ColumnInfo.IsKey)
                    .OrderBy(f => f.Name)
                    .Select(f => FieldToIFSInputParameterDescription(requestConfiguration, f));

                // Modify returns only a modifySuccesful output instead of the row columns that
                // New__ returns.
                var outputs = new List<IFSOutputParameterDescription>
                {
                    new IFSOutputParameterDescription("modifySuccesful", "modifySuccesful", Engine.Model.Variables.WorkflowVariable.VariableType.Value, new MethodParameterDescription[] {})
                };

                return new[] { keyInputParameter }.Union<MethodParameterDescription>(inputs.Union<MethodParameterDescription>(outputs));
            }

            // Reached when none of the three flags is set.
            throw new ProgrammerSanityException("LU Standard method must be either New, Remove or Modify");
        }

        /// <summary>
        /// Turns one column into a plain input parameter. The data type decoded from the comment
        /// sets the Oracle type, the .NET type and the maximum length, and the column's IsMandatory
        /// flag becomes the mandatory flag. The display text joins name and ID, for example
        /// "Customer No [CUSTOMER_NO]".
        /// </summary>
        private IFSInputParameterDescription FieldToIFSInputParameterDescription(Dictionary<string, string> requestConfiguration, IFSUtil.Field field)
        {
            var type = TypeConversion.DecodeType(field.DBType);
            var inputParameterDescription = new IFSInputParameterDescription(field.Id, $"{field.Name} [{field.Id}]", Engine.Model.Variables.WorkflowVariable.VariableType.Value, null, field.ColumnInfo.IsMandatory)
            {
                OracleDbType = type.OracleDbType,
                DotNetType = TypeConversion.DbTypeToDotNetType(TypeConversion.OracleDbTypeAsStringToDbType(type.OracleDbType)),
                MaxLength = type.MaxLength,
            };

            // Enumeration fields get their value list from the database, one call per field.
            // AllowedValues holds the client value of each entry, in the same order.
            if (field.EnumerationName != null)
            {
                inputParameterDescription.EnumerationValues = GetEnumeration(requestConfiguration, field.EnumerationName);
                inputParameterDescription.AllowedValues = inputParameterDescription.EnumerationValues.Select(enumerationValue => enumerationValue.ClientValue).ToArray();
            }
            return inputParameterDescription;
        }

        /// <summary>
        /// Recursively lists the parts of a complex argument. Blank text or ".." ends the recursion
        /// with an empty list, so a plain value has no children. Otherwise the parts query runs
        /// with package, method, version and the parent's level and sequence, and each part
        /// recurses on its own complex type, which means one query per complex part.
        /// </summary>
        private IEnumerable<MethodParameterDescription> GetComplexInputContents(
            Dictionary<string, string> requestConfiguration,
            string complexContents,
            string packageName,
            string methodName,
            string version,
            string argumentLevel,
            string argumentSequence,
            string complexPartsQuery)
        {
            if (string.IsNullOrWhiteSpace(complexContents) || complexContents == "..")
            {
                return new List<MethodParameterDescription>();
            }

            // A row is dropped only when its name is exactly "rowid" and its type equals "rowid"
            // in any case. A row named rowid with another type, or with a differently cased name,
            // is kept.
            var parameters = Ora.Query(GetConnection(requestConfiguration), complexPartsQuery, reader => new
            {
                argumentName = reader[0].ToString(),
                dataType = reader[1].ToString(),
                inOut = reader[2].ToString(),
                argumentSequence = reader[3].ToString(),
                position = reader[4].ToString(),
                complexType = reader[5].ToString(),
                argumentLevel = reader[6].ToString()
            }, packageName, methodName, version, argumentLevel, argumentSequence).Where(p => (!p.argumentName.Equals("rowid") || !p.dataType.Equals("rowid", StringComparison.OrdinalIgnoreCase)));

            // Parts pass true in the slot that top-level arguments fill with false. The Select is
            // deferred: callers materialise it with ToList, and that is when the nested recursive
            // queries run.
            return parameters.Select(p => (MethodParameterDescription)new IFSInputParameterDescription(p.argumentName, p.argumentName, p.complexType == ".." ? Engine.Model.Variables.WorkflowVariable.VariableType.Value : Engine.Model.Variables.WorkflowVariable.VariableType.ComplexOrValue, new MethodParameterDescription[] { }, true)
            {
                OracleDbType = p.dataType,
                DotNetType = TypeConversion.DbTypeToDotNetType(TypeConversion.OracleDbTypeAsStringToDbType(p.dataType)),
                ArgumentSequence = p.argumentSequence,
                Position = ParseToIntReturnZeroIfNotParsable(p.position),
                ComplexType = p.complexType,
                ComplexContents = GetComplexInputContents(requestConfiguration, p.complexType, packageName, methodName, version, p.argumentLevel, p.argumentSequence, complexPartsQuery).ToList()
            });
        }

        /// <summary>
        /// Output counterpart of GetComplexInputContents, with the same stop rule and the same
        /// query. Only the first level is built as output descriptions; their nested parts come
        /// from GetComplexInputContents and are passed in through the constructor.
        /// </summary>
        private IEnumerable<IFSOutputParameterDescription> GetComplexOutputContents(
    Dictionary<string, string> requestConfiguration,
    string complexContents,
    string packageName,
    string methodName,
    string version,
    string argumentLevel,
    string argumentSequence,
    string complexPartsQuery)
        {
            if (string.IsNullOrWhiteSpace(complexContents) || complexContents == "..")
            {
                return new List<IFSOutputParameterDescription>();
            }

            var parameters = Ora.Query(GetConnection(requestConfiguration), complexPartsQuery, reader => new
            {
                argumentName = reader[0].ToString(),
                dataType = reader[1].ToString(),
                inOut = reader[2].ToString(),
                argumentSequence = reader[3].ToString(),
                position = reader[4].ToString(),
                complexType = reader[5].ToString(),
                argumentLevel = reader[6].ToString()
            }, packageName, methodName, version, argumentLevel, argumentSequence).Where(p => (!p.argumentName.Equals("rowid") || !p.dataType.Equals("rowid", StringComparison.OrdinalIgnoreCase)));

            return parameters.Select(p => new IFSOutputParameterDescription(p.argumentName, p.argumentName, p.complexType == ".." ? Engine.Model.Variables.WorkflowVariable.VariableType.Value : Engine.Model.Variables.WorkflowVariable.VariableType.ComplexOrValue, GetComplexInputContents(requestConfiguration, p.complexType, packageName, methodName, version, p.argumentLevel, p.argumentSequence, complexPartsQuery).ToList())
            {
                OracleDbType = p.dataType,
                DotNetType = TypeConversion.DbTypeToDotNetType(TypeConversion.OracleDbTypeAsStringToDbType(p.dataType)),
                ArgumentSequence = p.argumentSequence,
                Position = ParseToIntReturnZeroIfNotParsable(p.position),
                ComplexType = p.complexType
            });
        }

        /// <summary>
        /// Reads one enumeration through the Ifs.Fnd access provider instead of the ADO connection,
        /// binding enumerationName as input p2 and reading the text result from output p1. Design
        /// credentials are preferred; when DesignUserId is blank, both user and password switch to
        /// the runtime ones.
        /// </summary>
        private IFSEnumerationValue[] GetEnumeration(Dictionary<string, string> requestConfiguration, string enumerationName)
        {
            var connectorConfiguration = ConnectorConfiguration.FromDictionary<IFSConnectorConfiguration>(requestConfiguration);

            var userId = connectorConfiguration.DesignUserId;
            var password = connectorConfiguration.DesignPassword;
            if (string.IsNullOrWhiteSpace(userId))
            {
                userId = connectorConfiguration.UserId;
                password = connectorConfiguration.Password;
            }

            var domainsQuery = new Ifs.Fnd.AccessProvider.PLSQL.FndPLSQLCommand(new FndConnection(connectorConfiguration.Server, userId, password), ":p1 := Domain_SYS.Get(:p2)")
            {
                BindVariables =
                {
                    new Ifs.Fnd.AccessProvider.PLSQL.FndBindVariable(Ifs.Fnd.AccessProvider.PLSQL.FndBindVariableDirection.Output, "p1", new Ifs.Fnd.Data.FndTextAttribute()),
                    new Ifs.Fnd.AccessProvider.PLSQL.FndBindVariable(Ifs.Fnd.AccessProvider.PLSQL.FndBindVariableDirection.Input, "p2", new Ifs.Fnd.Data.FndTextAttribute(enumerationName))
                }
            };
            domainsQuery.ExecuteNonQuery();
            var enumerationString = domainsQuery.BindVariables["p1"].Value.ToString();


            // A blank result means the enumeration has no values, and an empty array is returned.
            if (string.IsNullOrWhiteSpace(enumerationString))
            {
                return new IFSEnumerationValue[] { };
            }

            var lines = enumerationString.Split('\n');
            var dbValues = lines[1].Split('=')[1].Split(new[] { "^" }, StringSplitOptions.RemoveEmptyEntries);
            var clientValues = lines[2].Split('=')[1].Split(new[] { "^" }, StringSplitOptions.RemoveEmptyEntries);

            var result = new List<IFSEnumerationValue>();
            // Values are paired by index, and the number of entries comes from the database
            // values.
            for (var index = 0; index < dbValues.Length; index++)
            {
                result.Add(new IFSEnumerationValue
                {
                    DbValue = dbValues[index],
                    ClientValue = clientValues[index]
                });
            }

            return result.ToArray();
        }

        /// <summary>
        /// Runs inside the separate AppDomain and exposes methods that take and return strings, so
        /// only XML text crosses the boundary. Each call builds a new IFS10MetadataService in that
        /// domain, which loads the queries there. It then deserializes the request, runs the
        /// matching Internal* method and serializes the response.
        /// </summary>
        [Serializable]
        private class OwnDomainMetadataService : MarshalByRefObject
        {
            private readonly NetDataContractSerializer serializer;

            public OwnDomainMetadataService()
            {
                this.serializer = new NetDataContractSerializer();
            }

            /// <summary>
            /// Any failure is rethrown as IFSExectionFailureException carrying only the message, so
            /// the caller sees neither the original exception type nor its stack trace.
            /// </summary>
            public string GetRootNodes(string rootNodesRequest, string rootNodesQuery)
            {
                try
                {
                    MetadataService.GetRootNodesRequest requestObject;
                    MetadataService.GetRootNodesResponse responseObject;

                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(rootNodesRequest)))
                    {
                        stream.Position = 0;
                        requestObject = this.serializer.ReadObject(stream) as MetadataService.GetRootNodesRequest;
                    }
                    responseObject = new IFS10MetadataService().InternalGetRootNodes(requestObject);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Serialize writes the XML that ReadObject on the calling side reads back.
                        this.serializer.Serialize(stream, responseObject);
                        return Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
                catch (Exception e)
                {
                    throw new IFSExectionFailureException(e.Message);
                }
            }

            /// <summary>
            /// Same steps as GetRootNodes, ending in InternalGetChildNodes.
            /// </summary>
            public string GetChildNodes(string childNodesRequest)
            {
                try
                {
                    MetadataService.GetChildNodesRequest requestObject;
                    MetadataService.GetChildNodesResponse responseObject;

                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(childNodesRequest)))
                    {
                        stream.Position = 0;
                        requestObject = this.serializer.ReadObject(stream) as MetadataService.GetChildNodesRequest;
                    }
                    responseObject = new IFS10MetadataService().InternalGetChildNodes(requestObject);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        this.serializer.Serialize(stream, responseObject);
                        return Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
                catch (Exception e)
                {
                    throw new IFSExectionFailureException(e.Message);
                }
            }
            /// <summary>
            /// Same steps as GetRootNodes, ending in InternalGetOperations.
            /// </summary>
            public string GetOperations(string serializedRequest)
            {
                try
                {
                    MetadataService.GetOperationsRequest requestObject;
                    MetadataService.GetOperationsResponse responseObject;

                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(serializedRequest)))
                    {
                        stream.Position = 0;
                        requestObject = this.serializer.ReadObject(stream) as MetadataService.GetOperationsRequest;
                    }
                    responseObject = new IFS10MetadataService().InternalGetOperations(requestObject);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        this.serializer.Serialize(stream, responseObject);
                        return Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
                catch (Exception e)
                {
                    throw new IFSExectionFailureException(e.Message);
                }
            }
            /// <summary>
            /// Same steps as GetRootNodes, ending in InternalGetParameters.
            /// </summary>
            public string GetParameters(string serializedRequest)
            {
                try
                {
                    MetadataService.GetParametersRequest requestObject;
                    MetadataService.GetParametersResponse responseObject;

                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(serializedRequest)))
                    {
                        stream.Position = 0;
                        requestObject = this.serializer.ReadObject(stream) as MetadataService.GetParametersRequest;
                    }
                    responseObject = new IFS10MetadataService().InternalGetParameters(requestObject);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        this.serializer.Serialize(stream, responseObject);
                        return Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
                catch (Exception e)
                {
                    throw new IFSExectionFailureException(e.Message);
                }
            }
        }

        /// <summary>
        /// One row of the methods query. MethodName is settable so that duplicate names can be
        /// renamed in place before the descriptions are built.
        /// </summary>
        private class IFSMethodInfo
        {
            public string PackageName { get; set; }

            public string MethodName { get; set; }

            public string MethodType { get; set; }

            public string Version { get; set; }
        }
    }
}
