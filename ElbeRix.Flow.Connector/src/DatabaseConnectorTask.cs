/*
 * Runs one configured database step, either a query or a script, against a database session and
 * turns its results into the engine's Trinket values. It also tells the designer which variables
 * the step needs, what output variable it produces and which configuration errors it has. The
 * command is built once in the constructor from an XML element. Execution opens a session from the
 * connection parameters, fills `{name}` templates in the command text from the inputs, runs the
 * command, commits and finishes the session. For IFS database types, work runs in one of three
 * places: in this process with an AssemblyResolve handler registered for the call, in a separate
 * AppDomain that receives the step as XML and JSON text, or (for ad hoc queries) in a child
 * process reached through a named-pipe WCF endpoint. The static RunningPipeServices map, guarded
 * by PipeLock, holds one child pipe name per database type for all instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.Configuration;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector.ExecutorContracts;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using Oracle.ManagedDataAccess.Client;

namespace ElbeRix.Flow.Connector
{
    public class DatabaseConnectorTask : IFlowConnectorTask
    {
        /// <summary>
        /// Built once by ParseCommand from the element's name. Execution, search, error checks and
        /// output-shape queries all read it. Template resolution works on a copy made with
        /// WithCommandText, so this field keeps its `{...}` text and every run resolves it again.
        /// </summary>
        private readonly Command command;
        private readonly DatabaseConnectionParameters databaseConnectionParameters;
        /// <summary>
        /// Stands in for escaped `\{` sequences while templates are resolved, and is turned back
        /// into a plain `{` afterwards, so literal braces survive into the SQL.
        /// </summary>
        private const string Placeholder = "BC8E92C5-D88C-44EF-9CE5-FD98B3BB0AB9";
        /// <summary>
        /// Matches `{name}` where the name starts with a letter or underscore and continues with
        /// letters, digits or underscores. For example, "where id = {order__id}" yields order__id.
        /// Dots are not matched, so `{a.b}` is not picked up here.
        /// </summary>
        private readonly Regex flowVariableRegex = new Regex(@"(?:\{)(?<variableName>[a-zA-Z_][_a-zA-Z0-9]*)(?:\})");
        /// <summary>
        /// Kept so that the AppDomain paths can send the element's XML text to the other domain,
        /// where it is parsed again.
        /// </summary>
        private readonly XElement unparsedElement;
        private readonly XNamespace connectorNamespace;
        /// <summary>
        /// Static, so it is shared by every task. Each database type maps to the pipe name of its
        /// current executor process. It is read and written only inside the PipeLock block in
        /// GetAdHocService.
        /// </summary>
        private static readonly Dictionary<DatabaseType, string> RunningPipeServices = new Dictionary<DatabaseType, string>();
        private static readonly object PipeLock = "lock";

        /// <summary>
        /// Parsed before the command because ParseCommand takes the code from it. RunAs also feeds
        /// the "runAs" parameter template and search.
        /// </summary>
        private DatabaseTaskConfig TaskConfig { get; }

        /// <summary>
        /// The order of steps matters: ParseTaskConfig throws ArgumentException when a non-empty
        /// element has no `code` child, and ParseCommand throws NotSupportedException for an
        /// unknown element name, so a bad element fails before any field is used.
        /// </summary>
        public DatabaseConnectorTask(XElement element, DatabaseConnectionParameters connectionParameters, XNamespace connectorNamespace)
        {
            TaskConfig = ParseTaskConfig(element, connectorNamespace);
            databaseConnectionParameters = connectionParameters;
            command = ParseCommand(element, TaskConfig, databaseConnectionParameters);

            unparsedElement = element;
            this.connectorNamespace = connectorNamespace;
        }

        /// <summary>
        /// Runs a free-form query and returns the rows as a DataTable. Non-IFS types go straight to
        /// ExecuteAdHocQueryInternal. For IFS types, a missing config file or OwnAppDomainRequired
        /// sends the query to a child process. Otherwise the resolver is registered for the call
        /// and removed in the finally block.
        /// </summary>
        public static DataTable ExecuteAdHocQuery(string query, DatabaseConnectionParameters connectionParameters, Dictionary<string, object> queryParameters, string flowUser, string accessToken)
        {
            Action cleanupAction = null;
            Dictionary<string, string> assemblyPaths = null;

            try
            {
                if (connectionParameters.IsIFSDatabase)
                {
                    var ifsConfig = IFSConfiguration.LoadFromFile();
                    if (ifsConfig == null || ifsConfig.OwnAppDomainRequired)
                    {
                        // IFS10 gets the IFS10 assembly paths; every other IFS type gets the IFS9
                        // paths.
                        return ExecuteAdHocQueryInOwnProcess(query, connectionParameters, queryParameters, flowUser, accessToken, connectionParameters.DatabaseType == DatabaseType.IFS10 ? AppDomainProvider.IFS10AssemblyPaths : AppDomainProvider.IFS9AssemblyPaths);
                    }

                    // Only DatabaseType.IFS maps to the IFS9 version; any other IFS type gets the
                    // IFS10 paths from the config.
                    assemblyPaths = ifsConfig.GetAssemblyPathsFromConfig(connectionParameters.DatabaseType == DatabaseType.IFS ? IFSConfiguration.IFSVersion.IFS9 : IFSConfiguration.IFSVersion.IFS10);

                    // The handler is registered before the query runs, so assembly loads triggered
                    // by the query resolve through assemblyPaths. cleanupAction is set right
                    // after, so the finally block removes the handler even if the query throws.
                    AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                    cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                }

                return ExecuteAdHocQueryInternal(query, connectionParameters, queryParameters, flowUser, accessToken);
            }
            finally
            {
                // Null when no handler was registered, so non-IFS calls and child-process calls
                // skip removal.
                cleanupAction?.Invoke();
            }

            System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
            {
                cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;

                if (!assemblyPaths.ContainsKey(args.Name.Split(',')[0]))
                {
                    return null;
                }

                return System.Reflection.Assembly.LoadFile(assemblyPaths[args.Name.Split(',')[0]] ?? throw new Exception("Failed to locate IFS assembly"));
            }
        }

        /// <summary>
        /// Same flow as ExecuteAdHocQuery, but the result is the single value of the query instead
        /// of a table.
        /// </summary>
        public static object ExecuteAdHocSingleValueQuery(string query, DatabaseConnectionParameters connectionParameters, Dictionary<string, object> queryParameters, string flowUser, string accessToken)
        {
            Action cleanupAction = null;
            Dictionary<string, string> assemblyPaths = null;

            try
            {
                if (connectionParameters.IsIFSDatabase)
                {
                    var ifsConfig = IFSConfiguration.LoadFromFile();
                    if (ifsConfig == null || ifsConfig.OwnAppDomainRequired)
                    {
                        // Chooses the assembly path set by type, just as ExecuteAdHocQuery does:
                        // IFS10 paths for IFS10 and IFS9 paths otherwise.
                        return connectionParameters.DatabaseType == DatabaseType.IFS10
                            ? ExecuteAdHocSingleValueQueryInOwnProcess(query, connectionParameters, queryParameters, flowUser, accessToken, AppDomainProvider.IFS10AssemblyPaths)
                            : ExecuteAdHocSingleValueQueryInOwnProcess(query, connectionParameters, queryParameters, flowUser, accessToken, AppDomainProvider.IFS9AssemblyPaths);
                    }

                    assemblyPaths = ifsConfig.GetAssemblyPathsFromConfig(connectionParameters.DatabaseType == DatabaseType.IFS ? IFSConfiguration.IFSVersion.IFS9 : IFSConfiguration.IFSVersion.IFS10);

                    AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                    cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                }

                return ExecuteAdHocSingleValueQueryInternal(query, connectionParameters, queryParameters, flowUser, accessToken);
            }
            finally
            {
                cleanupAction?.Invoke();
            }

            System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
            {
                cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;

                if (!assemblyPaths.ContainsKey(args.Name.Split(',')[0]))
                {
                    return null;
                }

                return System.Reflection.Assembly.LoadFile(assemblyPaths[args.Name.Split(',')[0]] ?? throw new Exception("Failed to locate IFS assembly"));
            }
        }

        /// <summary>
        /// Opens a short-lived WCF client on the dbExecutor endpoint of the given pipe and returns
        /// the executor's Alive flag. Any exception, such as no listener, yields false, which makes
        /// GetAdHocService start a new executor.
        /// </summary>
        private static bool PingPipeService(string pipeName)
        {
            try
            {
                using (var wrapper = new WcfClient<IAdHocQueryExecutor>(
                    new ChannelFactoryBuilder(null, Array.Empty<IEndpointBehavior>(), null),
                    new NetNamedPipeBinding(),
                    $"net.pipe://localhost/{pipeName}/dbExecutor"))
                {
                    return wrapper.Call(executor => executor.Ping(new PingRequest())).Alive;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Starts w3wp.exe from the application's bin folder with four arguments: the pipe name,
        /// the quoted working directory, the assembly path map serialized with
        /// NetDataContractSerializer and Base64-encoded, and a handshake pipe name. Base64 keeps
        /// that argument free of spaces and quotes. It then waits for the child to connect to the
        /// handshake pipe.
        /// </summary>
        private static void StartExecutorService(string pipeName, Dictionary<string, string> assemblyPaths)
        {
            // "p" plus a GUID in "N" format gives a 33-character name of hex digits with no
            // hyphens. Pipe names in GetAdHocService use the same form.
            var guid = "p" + Guid.NewGuid().ToString("N");
            string inputString;

            using (var ms = new MemoryStream())
            {
                var f = new NetDataContractSerializer();
                f.Serialize(ms, assemblyPaths);
                inputString = Convert.ToBase64String(ms.ToArray());
            }

            // Both paths are resolved against the web application's root through the hosting
            // environment.
            var file = System.Web.Hosting.HostingEnvironment.MapPath("~/bin/w3wp.exe");
            var workingDir = System.Web.Hosting.HostingEnvironment.MapPath("~/bin");
            var startInfo = new ProcessStartInfo(file);
            startInfo.UseShellExecute = false;
            startInfo.Arguments = $"{pipeName} \"{workingDir}\" {inputString} {guid}";
            startInfo.RedirectStandardInput = true;
            // The Process object is not stored; the child is afterwards reached only through its
            // pipe endpoint.
            Process.Start(startInfo);

            try
            {
                using (var handshakeServer = new NamedPipeServerStream(guid, PipeDirection.InOut))
                {
                    // The token cancels after 10000 ms and is given to both the connection wait
                    // and Wait. A timeout or any other error is ignored, so the method returns
                    // either way after about ten seconds at most.
                    var cts = new CancellationTokenSource(10000);
                    handshakeServer.WaitForConnectionAsync(cts.Token).Wait(cts.Token);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Makes sure each database type has a live executor, then returns a client for it. If an
        /// existing entry fails the ping, it gets a fresh pipe name and a new process. A missing
        /// entry is added and started. Holding the lock through ping and start stops two threads
        /// from starting two processes for one type.
        /// </summary>
        private static IWcfClient<IAdHocQueryExecutor> GetAdHocService(DatabaseConnectionParameters connectionParameters, Dictionary<string, string> assemblyPaths)
        {
            lock (PipeLock)
            {
                if (RunningPipeServices.ContainsKey(connectionParameters.DatabaseType))
                {
                    if (!PingPipeService(RunningPipeServices[connectionParameters.DatabaseType]))
                    {
                        var pipeName2 = "p" + Guid.NewGuid().ToString("N");
                        RunningPipeServices[connectionParameters.DatabaseType] = pipeName2;
                        StartExecutorService(pipeName2, assemblyPaths);
                    }
                }
                else
                {
                    var pipeName = "p" + Guid.NewGuid().ToString("N");
                    RunningPipeServices.Add(connectionParameters.DatabaseType, pipeName);
                    StartExecutorService(pipeName, assemblyPaths);
                }

                // MaxReceivedMessageSize is 20971520 bytes (20 × 1024 × 1024). Together with
                // maximal reader quotas, this lets large Base64-encoded result tables through the
                // binding.
                return new WcfClient<IAdHocQueryExecutor>(
                    new ChannelFactoryBuilder(null, new IEndpointBehavior[0], null),
                    new NetNamedPipeBinding
                    {
                        MaxReceivedMessageSize = 20971520,
                        ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max
                    },
                    $"net.pipe://localhost/{RunningPipeServices[connectionParameters.DatabaseType]}/dbExecutor");
            }
        }

        /// <summary>
        /// Sends the query, its parameters, the token, the flow user and settings derived from the
        /// connection parameters to the child executor. A failed result is raised as an Exception
        /// carrying the child's message. A successful one carries the table as Base64 text, which
        /// is decoded and read as XML into a DataTable named "db".
        /// </summary>
        private static DataTable ExecuteAdHocQueryInOwnProcess(string query, DatabaseConnectionParameters connectionParameters, Dictionary<string, object> queryParameters, string flowUser, string accessToken, Dictionary<string, string> assemblyPaths)
        {
            var result = GetAdHocService(connectionParameters, assemblyPaths).Call(executor =>
                executor.ExecuteMultipleRecordsQuery(new ExecuteMultipleRecordsQueryRequest
                {
                    DatabaseSettings = DatabaseSettings.FromDatabaseConnectionParameters(connectionParameters),
                    Parameters = queryParameters,
                    AccessToken = accessToken,
                    FlowUser = flowUser,
                    Query = query
                }));

            if (!result.Success)
            {
                throw new Exception(result.ErrorMessage);
            }

            var table = new DataTable("db");
            table.ReadXml(new MemoryStream(Convert.FromBase64String(result.Results)));
            return table;
        }

        /// <summary>
        /// Same request flow as the table variant, but the child's Results value is returned as is.
        /// </summary>
        private static object ExecuteAdHocSingleValueQueryInOwnProcess(string query, DatabaseConnectionParameters connectionParameters, Dictionary<string, object> queryParameters, string flowUser, string accessToken, Dictionary<string, string> assemblyPaths)
        {
            var result = GetAdHocService(connectionParameters, assemblyPaths).Call(executor =>
                executor.ExecuteSingleValueQuery(new ExecuteSingleValueQueryRequest
                {
                    DatabaseSettings = DatabaseSettings.FromDatabaseConnectionParameters(connectionParameters),
                    Parameters = queryParameters,
                    AccessToken = accessToken,
                    FlowUser = flowUser,
                    Query = query
                }));

            if (!result.Success)
            {
                throw new Exception(result.ErrorMessage);
            }

            return result.Results;
        }

        /// <summary>
        /// Connects with the parameters' default user id and password, passes flowUser and the
        /// token, and gives no runAs. The reader is loaded into a DataTable and disposed before
        /// Commit. If loading throws, Commit is skipped and the using block disposes the session.
        /// </summary>
        internal static DataTable ExecuteAdHocQueryInternal(string query, DatabaseConnectionParameters connectionParameters, Dictionary<string, object> queryParameters, string flowUser, string accessToken)
        {
            var query_ = new MultipleRecordsQuery(query, connectionParameters.Language);
            using (var session = connectionParameters.Connect(connectionParameters.DefaultUserId, connectionParameters.DefaultPassword, flowUser, null, accessToken))
            {
                DataTable table;
                using (var reader = query_.Execute(session.Connection, session.Transaction, queryParameters))
                {
                    table = new DataTable();
                    table.Load(reader);
                }

                session.Commit();
                return table;
            }
        }

        internal static object ExecuteAdHocSingleValueQueryInternal(string query, DatabaseConnectionParameters connectionParameters, Dictionary<string, object> queryParameters, string flowUser, string accessToken)
        {
            // A null default value is passed, so ad hoc single-value queries carry no fallback
            // value of their own.
            var query_ = new SingleValueQuery(query, connectionParameters.Language, null);
            using (var session = connectionParameters.Connect(connectionParameters.DefaultUserId, connectionParameters.DefaultPassword, flowUser, null, accessToken))
            {
                var result = query_.Execute(session.Connection, session.Transaction, queryParameters).Value;
                session.Commit();
                return result;
            }
        }

        /// <summary>
        /// Turns each distinct required variable, compared by its string form, into a template. The
        /// template is named with dots replaced by "__" and its value is the `{variable}` template.
        /// For example, "order.id" becomes name "order__id" with template "{order.id}". A "runAs"
        /// template from TaskConfig.RunAs is always added, and InternalExecute reads it back as
        /// input["runAs"].
        /// </summary>
        public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            var retList = new List<TaskParameterTemplate>();
            var retHashSet = new HashSet<string>();
            foreach (var requiredVariable in GetRequiredVariables(variableSpace))
            {
                var requiredVariableStr = requiredVariable.ToString();
                if (retHashSet.Add(requiredVariableStr))
                {
                    retList.Add(new TaskParameterTemplate(requiredVariableStr.Replace(".", "__"), TemplateString.Parse("{" + requiredVariableStr + "}")));
                }
            }
            retList.Add(new TaskParameterTemplate("runAs", TemplateString.Parse(TaskConfig.RunAs)));
            return Task.FromResult<IEnumerable<TaskParameterTemplate>>(retList);
        }

        /// <summary>
        /// Combines the variables found in `{}` placeholders (with "__" turned back into dots) with
        /// the command's own parameters or script inputs. The optional userId and openIdLogin are
        /// added too, since InternalExecute reads both when present.
        /// </summary>
        private IEnumerable<VariableUsage> GetRequiredVariables(IVariableSpace variableSpace)
        {
            var parameterVariables = flowVariableRegex
                .Matches(command.CommandText)
                .Cast<Match>()
                .Select(match =>
                new
                {
                    match,
                    variableName = match.Groups["variableName"].Value
                })
                .Select(m => VariableUsage.Parse(m.variableName.Replace("__", "."), WorkflowVariable.VariableType.System));

            if (command is Query query)
            {
                return parameterVariables
                    .Union(query.Parameters.Select(ToVariableUsage))
                    // Add optional database user
                    .And(VariableUsage.Simple("userId"))
                    .And(VariableUsage.Record("openIdLogin"));
            }
            else if (command is Script script)
            {
                // A script without an iterator needs its inputs just like a query needs its
                // parameters.
                if (!script.HasIterator)
                {
                    return parameterVariables
                        .Union(script.InputVariables.Select(ToVariableUsage))
                        .And(new VariableUsage(WorkflowVariable.VariableType.System, "userId"))
                        .And(VariableUsage.Record("openIdLogin"));
                }

                // For an iterator script, the iterator table itself is the first requirement.
                var result = new List<VariableUsage>
                {
                    new VariableUsage(WorkflowVariable.VariableType.Table, script.IteratorName)
                };

                // When the table is known, inputs that match its member names are filled from each
                // row at run time by ExecuteScript, so they are not reported. For example, with
                // member "id", a script input "id" is left out.
                if (variableSpace.ContainsTableVariable(script.IteratorName))
                {
                    var iterator = variableSpace.GetTableVariable(script.IteratorName);
                    result.AddRange(script.InputVariables.Where(v => !iterator.Members.ContainsKey(v)).Select(ToVariableUsage));
                }
                else
                {
                    result.AddRange(script.InputVariables.Select(ToVariableUsage));
                }

                // Add optional database user
                result.Add(VariableUsage.Simple("userId"));
                result.Add(VariableUsage.Record("openIdLogin"));

                return parameterVariables.Union(result);
            }

            // Reached for any Command that is neither a Query nor a Script. Callers such as
            // FindErrors and GetParameterTemplates then throw too.
            throw new InvalidOperationException($"Unknown command type {command.GetType().Name}");
        }

        /// <summary>
        /// MultipleRecordsQuery gives a table with the query's columns, SingleRecordQuery a record
        /// with its fields, and SingleValueQuery a simple variable. A script gives nothing when it
        /// has no outputs or the target is empty, a table of all outputs with an iterator, and
        /// otherwise a record limited to valid names. Invalid names are reported by
        /// FindFaultyOutputVariableNames.
        /// </summary>
        public WorkflowVariable GetOutputVariable(string target)
        {
            if (command is MultipleRecordsQuery query1)
            {
                return new TableVariable(target, query1.Columns);
            }
            else if (command is SingleRecordQuery query2)
            {
                return new RecordVariable(target, query2.Fields);
            }
            else if (command is SingleValueQuery)
            {
                return new SimpleVariable(target);
            }
            else if (command is Script query)
            {
                if (!query.OutputVariables.Any() || string.IsNullOrEmpty(target))
                {
                    return null;
                }

                if (query.HasIterator)
                {
                    return new TableVariable(target, query.OutputVariables);
                }
                else
                {
                    return new RecordVariable(target, query.OutputVariables.Where(v => WorkflowVariable.IsValidVariableName(v, false)));
                }
            }

            throw new InvalidOperationException($"Unknown command type {command.GetType().Name}");
        }

        /// <summary>
        /// True for every Query subclass and false for scripts.
        /// </summary>
        public bool IsReversible => command is Query;

        /// <summary>
        /// Returns null for any configuration.
        /// </summary>
        public IAuthorizationRequirements GetTaskAuthorizationRequirements(
            IAuthorizationConfiguration configuration = null)
        {
            return null;
        }


        /// <summary>
        /// Gets an IFS9 domain, using the config's assembly paths when a config exists and null
        /// otherwise, and creates OwnAppDomainExecution inside it. It sends the element's XML, the
        /// namespace, settings, JSON-serialized inputs, the credentials and the treasurer. The
        /// reply JSON is parsed with the same serializer, and its "result" entry is returned.
        /// </summary>
        private Trinket ExecuteIFS9InOwnAppDomain(IReadOnlyDictionary<string, Trinket> input, string userName, string password, ITreasurer treasurer, IFSConfiguration ifsConfiguration)
        {
            var bootstrapDomain =
                ifsConfiguration == null
                    ? AppDomainProvider.GetIFS9Domain(null)
                    : AppDomainProvider.GetIFS9Domain(ifsConfiguration.GetAssemblyPathsFromConfig(databaseConnectionParameters.DatabaseType == DatabaseType.IFS ? IFSConfiguration.IFSVersion.IFS9 : IFSConfiguration.IFSVersion.IFS10));

            var type = typeof(OwnAppDomainExecution);
            var exec =
                (OwnAppDomainExecution)bootstrapDomain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName ?? throw new InvalidOperationException());

            var elementStr = unparsedElement.ToString();

            // The settings are copied field by field, so a connection setting not listed here does
            // not reach the other domain.
            var databaseSettings = new DatabaseSettings
            {
                ConnectorInstanceName = databaseConnectionParameters.ConnectorInstanceName,
                DatabaseType = databaseConnectionParameters.DatabaseType,
                InitializationCommandText = databaseConnectionParameters.InitializationCommandText,
                CleanupCommandText = databaseConnectionParameters.CleanupCommandText,
                UseOpenIdLogin = databaseConnectionParameters.UseOpenIdLogin,
                DefaultPassword = databaseConnectionParameters.DefaultPassword,
                RunAsFlowUser = databaseConnectionParameters.RunAsFlowUser,
                UsePooling = databaseConnectionParameters.UsePooling,
                Instance = databaseConnectionParameters.Instance,
                DefaultUserId = databaseConnectionParameters.DefaultUserId,
                CommandTimeout = databaseConnectionParameters.CommandTimeout,
                ConnectionTimeout = databaseConnectionParameters.ConnectionTimeout
            };

            // The serializer's converter is built from the treasurer and is used both to write the
            // input and to read the reply.
            var jsonNoAppDomainSafe = new JsonTrinketSerializer(new JsonTrinketEngineConverter(treasurer));

            var inputStr = new StringBuilder();

            using (var inputReader = new StringWriter(inputStr))
            {
                jsonNoAppDomainSafe.Serialize(TrinketDictionary.FromReadOnlyDictionary(input), inputReader);
            }

            var resultStr = exec.Execute(elementStr, this.connectorNamespace.ToString(), databaseSettings, inputStr.ToString(), userName, password, treasurer);

            using (var resultReader = new StringReader(resultStr))
            {
                return jsonNoAppDomainSafe.Deserialize<TrinketDictionary>(resultReader)["result"];
            }
        }

        /// <summary>
        /// Matches ExecuteIFS9InOwnAppDomain step for step except that the domain comes from
        /// GetIFS10Domain.
        /// </summary>
        private Trinket ExecuteIFS10InOwnAppDomain(IReadOnlyDictionary<string, Trinket> input, string userName, string password, ITreasurer treasurer, IFSConfiguration ifsConfiguration)
        {
            var bootstrapDomain =
                ifsConfiguration == null
                    ? AppDomainProvider.GetIFS10Domain(null)
                    : AppDomainProvider.GetIFS10Domain(ifsConfiguration.GetAssemblyPathsFromConfig(databaseConnectionParameters.DatabaseType == DatabaseType.IFS ? IFSConfiguration.IFSVersion.IFS9 : IFSConfiguration.IFSVersion.IFS10));

            var type = typeof(OwnAppDomainExecution);
            var exec =
                (OwnAppDomainExecution)bootstrapDomain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName ?? throw new InvalidOperationException());

            var elementStr = unparsedElement.ToString();

            var databaseSettings = new DatabaseSettings
            {
                ConnectorInstanceName = databaseConnectionParameters.ConnectorInstanceName,
                DatabaseType = databaseConnectionParameters.DatabaseType,
                InitializationCommandText = databaseConnectionParameters.InitializationCommandText,
                CleanupCommandText = databaseConnectionParameters.CleanupCommandText,
                UseOpenIdLogin = databaseConnectionParameters.UseOpenIdLogin,
                DefaultPassword = databaseConnectionParameters.DefaultPassword,
                RunAsFlowUser = databaseConnectionParameters.RunAsFlowUser,
                UsePooling = databaseConnectionParameters.UsePooling,
                Instance = databaseConnectionParameters.Instance,
                DefaultUserId = databaseConnectionParameters.DefaultUserId,
                CommandTimeout = databaseConnectionParameters.CommandTimeout,
                ConnectionTimeout = databaseConnectionParameters.ConnectionTimeout
            };

            var jsonNoAppDomainSafe = new JsonTrinketSerializer(new JsonTrinketEngineConverter(treasurer));

            var inputStr = new StringBuilder();

            using (var inputReader = new StringWriter(inputStr))
            {
                jsonNoAppDomainSafe.Serialize(TrinketDictionary.FromReadOnlyDictionary(input), inputReader);
            }

            var resultStr = exec.Execute(elementStr, this.connectorNamespace.ToString(), databaseSettings, inputStr.ToString(), userName, password, treasurer);

            using (var resultReader = new StringReader(resultStr))
            {
                return jsonNoAppDomainSafe.Deserialize<TrinketDictionary>(resultReader)["result"];
            }
        }

        /// <summary>
        /// Public entry point, timed under a spawned measurement. An IFS type whose config is
        /// missing or requires its own domain is handed to the AppDomain path, which does no
        /// further timing logs. Otherwise the resolver is registered and InternalExecute is
        /// awaited. The finally block runs only after that await, so the handler stays in place for
        /// the whole asynchronous run.
        /// </summary>
        public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
        {
            using (var executeTimeMeasurement = timeMeasurement.Spawn("DATABASE_CONNECTOR_TASK_EXECUTE"))
            {
                executeTimeMeasurement.LogContextDebug($"Execute start. DatabaseType: '{databaseConnectionParameters.DatabaseType}'.");

                Action cleanupAction = null;
                Dictionary<string, string> assemblyPaths = null;
                try
                {
                    if (databaseConnectionParameters.IsIFSDatabase)
                    {
                        var ifsConfig = IFSConfiguration.LoadFromFile();
                        if (ifsConfig == null || ifsConfig.OwnAppDomainRequired)
                        {
                            // IFS10 goes to the IFS10 domain and every other IFS type to the IFS9
                            // domain.
                            return databaseConnectionParameters.DatabaseType == DatabaseType.IFS10
                                ? ExecuteIFS10InOwnAppDomain(input, userName, password, treasurer, ifsConfig)
                                : ExecuteIFS9InOwnAppDomain(input, userName, password, treasurer, ifsConfig);
                        }

                        assemblyPaths = ifsConfig.GetAssemblyPathsFromConfig(databaseConnectionParameters.DatabaseType == DatabaseType.IFS ? IFSConfiguration.IFSVersion.IFS9 : IFSConfiguration.IFSVersion.IFS10);

                        AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                        cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                    }

                    return await this.InternalExecute(input, userName, password, treasurer, tableFactory, executeTimeMeasurement);
                }
                finally
                {
                    cleanupAction?.Invoke();
                }

                System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
                {
                    cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;

                    if (!assemblyPaths.ContainsKey(args.Name.Split(',')[0]))
                    {
                        return null;
                    }

                    return System.Reflection.Assembly.LoadFile(assemblyPaths[args.Name.Split(',')[0]] ?? throw new Exception("Failed to locate IFS assembly"));
                }
            }
        }

        /// <summary>
        /// Takes an optional OpenID access token from the openIdLogin record, opens a session, runs
        /// the command, and commits only on success. Failures are translated for the database type,
        /// cleaned by the language, logged and rethrown. Finish always runs, and then the session
        /// is disposed.
        /// </summary>
        internal async Task<Trinket> InternalExecute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, ITreasurer treasurer, ITableTrinketFactory tableFactory, TimeMeasurement executeTimeMeasurementOrNull = null)
        {
            string openIdAccessToken = string.Empty;
            if (input.ContainsKey("openIdLogin"))
            {
                var openIdLoginTrinketParameter = input["openIdLogin"] as RecordTrinket;

                if (openIdLoginTrinketParameter != null)
                {
                    // If the AccessToken field is not a StringTrinket, the null-conditional makes
                    // the token null rather than empty.
                    openIdAccessToken = ((openIdLoginTrinketParameter["AccessToken"] as StringTrinket))?.ToString();
                }
            }

            // userId and runAs are passed as null when absent and as the text of their native
            // values when present. The last argument tells Connect whether the command is a
            // script.
            var session = databaseConnectionParameters.Connect(
                userName,
                password,
                input.ContainsKey("userId") ? input["userId"].ToNativeType().ToString() : null,
                input.ContainsKey("runAs") ? input["runAs"].ToNativeType().ToString() : null,
                openIdAccessToken,
                command is Script);
            try
            {
                executeTimeMeasurementOrNull?.LogContextDebug("Session created.");
                try
                {
                    var retVal = await this.Execute(input, session, treasurer, tableFactory, executeTimeMeasurementOrNull);
                    session.Commit();
                    return retVal;
                }
                catch (Exception e)
                {
                    // The thrown exception carries only the translated message text.
                    var ex = new Exception(databaseConnectionParameters.Language.WashErrorMessage(
                        ErrorTranslator.TranslateException(databaseConnectionParameters.DatabaseType, e, false).Message));
                    executeTimeMeasurementOrNull?.LogContextError("ConnectorException", ex);
                    throw ex;
                }
                finally
                {
                    // Runs after either Commit or the failure path, and before the outer finally
                    // disposes the session.
                    session.Finish();
                }
            }
            finally
            {
                session?.Dispose();
            }
        }

        /// <summary>
        /// Checks the command text first and then RunAs. searchMatch is set to null when neither
        /// matches.
        /// </summary>
        public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
        {
            if (WorkflowSearch.TryMatchStrings(new[] { command.CommandText }, searchCondition, false, false, ":", " ", out searchMatch))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(TaskConfig.RunAs, searchCondition, out searchMatch))
            {
                return true;
            }

            searchMatch = null;
            return false;
        }

        /// <summary>
        /// All Query subclasses share the "SQL Query" label. Any other command type throws.
        /// </summary>
        public string DesignerDescription
        {
            get
            {
                if (command is Script)
                {
                    return "Script Block";
                }
                else if (command is Query)
                {
                    return "SQL Query";
                }
                else
                {
                    throw new InvalidOperationException($"Unknown command type: {command.GetType().Name}");
                }
            }
        }

        /// <summary>
        /// When the text contains "{", templates are filled from the inputs before running. For
        /// example, "select '\{x}', {id}" becomes "select 'PLACEHOLDER x}', {id}", resolution fills
        /// {id}, and the placeholder turns back into "{". The result is "select '{x}', " followed
        /// by id's resolved text. The resolved text goes into a copy made with WithCommandText.
        /// </summary>
        private async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, Session session, ITreasurer treasurer, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurementOrNull = null)
        {
            var executeCommand = command;
            if (executeCommand.CommandText.Contains("{"))
            {
                var commandStr = Regex.Replace(executeCommand.CommandText, @"\\{", Placeholder);
                commandStr = await new TemplateString(commandStr, FlowScriptVersion.V1).ResolveToString(TrinketDictionary.FromReadOnlyDictionary(input), false);
                commandStr = commandStr.Replace(Placeholder, "{");
                executeCommand = executeCommand.WithCommandText(commandStr);
            }

            if (executeCommand is Query q)
            {
                timeMeasurementOrNull?.LogContextDebug("Execute Query");
                return await ExecuteQuery(q, input, session, treasurer, tableFactory, timeMeasurementOrNull);
            }
            else if (executeCommand is Script s)
            {
                timeMeasurementOrNull?.LogContextDebug("Execute Script");
                return await ExecuteScript(s, input, session);
            }

            // The message names the original command's type, which is the same type as the
            // executed copy.
            var msg = "Unknown command type: " + command.GetType().Name;
            timeMeasurementOrNull?.LogContextError(msg);
            throw new InvalidOperationException(msg);
        }

        /// <summary>
        /// The element's local name picks the command, and its code comes from the task config:
        /// "query", "script" with an optional iterator attribute, "singleRecordQuery", or
        /// "singleValueQuery" with an optional defaultValue attribute. Any other name throws
        /// NotSupportedException.
        /// </summary>
        private static Command ParseCommand(XElement commandConfigurationEl, DatabaseTaskConfig taskConfig,
            DatabaseConnectionParameters databaseConnectionParameters)
        {
            var code = taskConfig.Code;

            switch (commandConfigurationEl.Name.LocalName)
            {
                case "query":
                    return new MultipleRecordsQuery(code, databaseConnectionParameters.Language);
                case "script":
                    var script = code;
                    var language = databaseConnectionParameters.Language;
                    // Without the attribute, the iterator name is null.
                    var iteratorName = commandConfigurationEl.Attribute("iterator")?.Value;
                    return new Script(script, language, iteratorName);
                case "singleRecordQuery":
                    return new SingleRecordQuery(code, databaseConnectionParameters.Language);
                case "singleValueQuery":
                    language = databaseConnectionParameters.Language;
                    var defaultValue = commandConfigurationEl.Attribute("defaultValue")?.Value;
                    return new SingleValueQuery(code, language, defaultValue);
                default:
                    throw new NotSupportedException(string.Format("Database connector: Unknown element '{0}' in configuration", commandConfigurationEl.Name.LocalName));
            }
        }

        /// <summary>
        /// Names with "__" become dotted paths split into segments. For example, "order__id"
        /// becomes "order.id" and then ["order", "id"]. Non-overlapping replacement makes "a___b"
        /// become "a._b", which splits into ["a", "_b"].
        /// </summary>
        private static VariableUsage ToVariableUsage(string variableUse)
        {
            if (variableUse.Contains("__"))
            {
                var regex2 = new Regex(Regex.Escape("__"));
                var unescaped = regex2.Replace(variableUse, ".");
                return new VariableUsage(WorkflowVariable.VariableType.System, unescaped.Split('.'));
            }

            return new VariableUsage(WorkflowVariable.VariableType.System, variableUse);
        }

        /// <summary>
        /// Converts each input to a native value under the same key. Booleans become the strings
        /// "1" and "0", binary streams are read fully into byte arrays, and everything else goes
        /// through ToNativeType.
        /// </summary>
        private static async Task<Dictionary<string, object>> ProcessParameters(IReadOnlyDictionary<string, Trinket> trinkets)
        {
            var dict = new Dictionary<string, object>();
            foreach (var item in trinkets)
            {
                if (item.Value is BooleanTrinket)
                {
                    // Force integer
                    dict.Add(item.Key, (item.Value as BooleanTrinket).Value ? "1" : "0");
                }
                else if (item.Value is BinaryStreamTrinket)
                {
                    dict.Add(item.Key, await GetBinaryTrinketBytes(item.Value as BinaryStreamTrinket));
                }
                else
                {
                    dict.Add(item.Key, item.Value.ToNativeType());
                }
            }

            return dict;
        }

        /// <summary>
        /// Buffers the whole stream in memory, so large binary inputs cost their full size in RAM.
        /// </summary>
        private static async Task<byte[]> GetBinaryTrinketBytes(BinaryStreamTrinket trinket)
        {
            using (var stream1 = await trinket.Read())
            using (var ms = new MemoryStream())
            {
                await stream1.CopyToAsync(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Converts the inputs once, then picks the result shape by query type. A Query subclass
        /// other than the three handled here throws NotSupportedException.
        /// </summary>
        private static async Task<Trinket> ExecuteQuery(Query query,
            IReadOnlyDictionary<string, Trinket> input, Session session, ITreasurer treasurer, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurementOrNull = null)
        {
            var parameters = await ProcessParameters(input);

            if (query is MultipleRecordsQuery multipleRecordsQuery)
            {
                timeMeasurementOrNull?.LogContextDebug(
                    $"Execute MultipleRecordsQuery. CommandText: '{query.CommandText}', QueryParameters: '{parameters.ToLogString()}'");
                // The same trimmed column list names both the reader's columns and the table's
                // contents.
                var columns = multipleRecordsQuery.TrimmedColumns;
                using (var reader = multipleRecordsQuery.Execute(session.Connection, session.Transaction, parameters))
                {
                    // The reader is disposed when the using block ends, so the table factory has
                    // to finish reading it before its task completes.
                    return await tableFactory.CreateTableTrinket(new QueryRecordTrinketReader(reader, columns, treasurer),
                        new DirectComplexContents(
                            columns.Select(f => new SimpleVariable(f))));
                }
            }
            else if (query is SingleRecordQuery singleRecordQuery)
            {
                timeMeasurementOrNull?.LogContextDebug($"Execute SingleRecordQuery. CommandText: '{query.CommandText}', QueryParameters: '{parameters.ToLogString()}'");
                var retTrinketBuilder = new RecordTrinketBuilder();
                using (var reader = singleRecordQuery.Execute(session.Connection, session.Transaction, parameters))
                {
                    // Builds one record from the reader's fields. Names lose surrounding double
                    // quotes, so "\"Name\"" becomes Name. Byte arrays are saved as treasures and
                    // become binary stream trinkets; other values are converted by their field
                    // type.
                    for (var i = 0; i < reader.FieldCount; ++i)
                    {
                        var fieldName = reader.GetName(i).Trim('"');
                        var objectParam = OracleReaderEx.GetDecimalSafeValue(reader, i);
                        if (objectParam is byte[])
                        {
                            var bytes = objectParam as byte[];
                            var treasure = await treasurer.SaveTreasure(async s =>
                                {
                                    await s.WriteAsync(bytes, 0, bytes.Length);
                                });
                            retTrinketBuilder.Add(fieldName, BinaryStreamTrinket.FromTreasure(treasure, treasurer));
                        }
                        else
                        {
                            retTrinketBuilder.Add(fieldName,
                                DatabaseTrinketConvert.GetTrinket(objectParam, reader.GetFieldType(i)));
                        }
                    }

                    // Closes the reader explicitly before the using block disposes it.
                    reader.Close();
                }

                return retTrinketBuilder.ToTrinket();
            }
            else if (query is SingleValueQuery singleValueQuery)
            {
                timeMeasurementOrNull?.LogContextDebug($"Execute SingleValueQuery. CommandText: '{query.CommandText}', QueryParameters: '{parameters.ToLogString()}'");
                var result = singleValueQuery.Execute(session.Connection, session.Transaction, parameters);

                // A byte-array result is stored through the treasurer as a binary stream. Any
                // other value is converted using the field type reported with the result.
                var retVal = result.Value;
                if (retVal is byte[] bytes)
                {
                    return BinaryStreamTrinket.FromTreasure(
                        await treasurer.SaveTreasure(async s =>
                            await s.WriteAsync(bytes, 0, bytes.Length)), treasurer);
                }

                return DatabaseTrinketConvert.GetTrinket(result.Value, result.FieldType);
            }

            throw new NotSupportedException($"Query type '{query.GetType().Name}' is not supported.");
        }

        /// <summary>
        /// An iterator script runs once per row of the iterator table, with all rows sent in a
        /// single ExecuteLooped call. A script without an iterator runs once and returns a record
        /// of its outputs.
        /// </summary>
        private static async Task<Trinket> ExecuteScript(Script script, IReadOnlyDictionary<string, Trinket> input, Session session)
        {
            Trinket ret;
            if (script.HasIterator)
            {
                // Input under the iterator name that is not a TableTrinket is rejected with
                // ProgrammerSanityException.
                if (!(input[script.IteratorName] is TableTrinket iterator))
                {
                    throw new ProgrammerSanityException($"Couldn't find iterator '{script.IteratorName}'");
                }

                var inputs = new List<Dictionary<string, object>>();

                using (var reader = await iterator.GetReader())
                {
                    while (await reader.Read())
                    {
                        // Row values override inputs with the same name. For example, inputs {id:
                        // 1, user: "x"} and row {id: 7} give {id: 7, user: "x"}. Every merged row
                        // is converted and collected in memory before the script runs.
                        var rowTrinkets = reader.ToRecordTrinket(iterator.FieldNames).ToDictionary();

                        var newInput = input
                                .Where(p => rowTrinkets.ContainsKey(p.Key) == false);

                        inputs.Add(await ProcessParameters(rowTrinkets.Concat(newInput).ToDictionary(p => p.Key, p => p.Value)));
                    }

                    var results = script.ExecuteLooped(session.Connection, session.Transaction, inputs).ToArray();
                    if (results.Any())
                    {
                        // The column names come from the first result's keys only.
                        return new TableTrinket(
                            new MemoryTableTrinketDataProvider(results
                                .Select(d => d.ToDictionary(pair => pair.Key, pair => DatabaseTrinketConvert.GetTrinket(pair.Value.Value, pair.Value.FieldType))).ToList()),
                            results.First().Keys);
                    }
                    else
                    {
                        // With zero results, an empty table is returned instead of building one
                        // from a missing first row.
                        return TableTrinket.Empty();
                    }

                }
            }
            else
            {
                // All inputs are converted and the script's output pairs become a record keyed by
                // output name.
                var parameters = await ProcessParameters(input);

                ret = new RecordTrinket(script.Execute(session.Connection, session.Transaction, parameters)
                        .ToDictionary(pair => pair.Key, pair => DatabaseTrinketConvert.GetTrinket(pair.Value.Value, pair.Value.FieldType)));
            }

            return ret;
        }

        /// <summary>
        /// Collects SQL analysis results (aliases are required for multiple- and single-record
        /// queries), unresolvable variables, invalid script output names and the two IFS-only
        /// checks. The last two use iterator blocks, so their checks run only when the sequence is
        /// enumerated.
        /// </summary>
        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            return SqlCodeAnalysis.FindSqlQueryErrors(new SqlCodeAnalysisMeta()
            {
                Text = command.CommandText,
                Type = databaseConnectionParameters.DatabaseType,
                RequireAliases = command is MultipleRecordsQuery || command is SingleRecordQuery,
            })
                    .Concat(FindMissingVariables(variableSpace))
                    .Concat(FindFaultyOutputVariableNames())
                    .Concat(ErrorOnCommandBeginningWithCommentAndIFS())
                    .Concat(ErrorOnImpersonateUserAndIFS());
        }

        /// <summary>
        /// Only scripts declare output variable names, so queries return no errors here.
        /// </summary>
        private IEnumerable<TaskConfigurationError> FindFaultyOutputVariableNames()
        {
            if (command is Script script)
            {
                return script.OutputVariables
                    .Where(v => !WorkflowVariable.IsValidVariableName(v, false))
                    .Select(v => new TaskConfigurationError($"Output variable name '{v}' is not valid.", true));
            }

            return Enumerable.Empty<TaskConfigurationError>();
        }

        /// <summary>
        /// Each required variable that the variable space cannot resolve becomes an
        /// UnknownVariableTaskConfigurationError named by its string form.
        /// </summary>
        private IEnumerable<TaskConfigurationError> FindMissingVariables(IVariableSpace variableSpace)
        {
            return GetRequiredVariables(variableSpace)
                .Where(v => !variableSpace.CanResolve(v))
                .Select(v => new UnknownVariableTaskConfigurationError(v.ToString(), $"Cannot resolve variable {v}", true));
        }

        private IEnumerable<TaskConfigurationError> ErrorOnCommandBeginningWithCommentAndIFS()
        {
            if (databaseConnectionParameters.DatabaseType != DatabaseType.IFS && databaseConnectionParameters.DatabaseType != DatabaseType.IFS10)
            {
                yield break;
            }

            if (command?.CommandText != null)
            {
                if (command.CommandText.TrimStart().StartsWith("--") || command.CommandText.TrimStart().StartsWith("/*"))
                {
                    yield return new TaskConfigurationError(
                        (command is Script ? "Script" : "Query") + " cannot begin with a comment when using Database Type IFS Applications", true);
                }
            }
        }

        /// <summary>
        /// For IFS and IFS10 only, the init text, the cleanup text and the command text are each
        /// checked in lower case for fnd_user calls, and each produces at most one error. Usage of
        /// the fnd_session APIs adds a message flagged false, which its text calls a warning.
        /// </summary>
        private IEnumerable<TaskConfigurationError> ErrorOnImpersonateUserAndIFS()
        {
            if (!databaseConnectionParameters.DatabaseType.In(DatabaseType.IFS, DatabaseType.IFS10))
            {
                yield break;
            }

            if (!string.IsNullOrWhiteSpace(databaseConnectionParameters.InitializationCommandText))
            {
                if (databaseConnectionParameters.InitializationCommandText.ToLower().Contains("set_fnd_user_") ||
                    databaseConnectionParameters.InitializationCommandText.ToLower().Contains("reset_fnd_user_") ||
                    databaseConnectionParameters.InitializationCommandText.ToLower().Contains("impersonate_fnd_user_"))
                {
                    yield return new TaskConfigurationError(
                        "Modifying fnd_user is not allowed in the init command on IFS9/IFS10 since it can cause mixed-up user sessions. Use Run As instead.", true);
                }
            }

            if (!string.IsNullOrWhiteSpace(databaseConnectionParameters.CleanupCommandText))
            {
                if (databaseConnectionParameters.CleanupCommandText.ToLower().Contains("set_fnd_user_") ||
                    databaseConnectionParameters.CleanupCommandText.ToLower().Contains("reset_fnd_user_") ||
                    databaseConnectionParameters.CleanupCommandText.ToLower().Contains("impersonate_fnd_user_"))
                {
                    yield return new TaskConfigurationError(
                        "Modifying fnd_user is not allowed in the cleanup command IFS9/IFS10 since it can cause mixed-up user sessions. Use Run As instead.", true);
                }
            }

            var lowerCmdText = command.CommandText.ToLower();

            if (lowerCmdText.Contains("set_fnd_user_") ||
                lowerCmdText.Contains("reset_fnd_user_") ||
                lowerCmdText.Contains("impersonate_fnd_user_"))
            {
                yield return new TaskConfigurationError(
                    "Modifying fnd_user is not allowed for IFS9/IFS10 since it can cause mixed-up user sessions. Use Run As User in the machine step instead.", true);
            }

            if (lowerCmdText.Contains("fnd_session_util_api") ||
                lowerCmdText.Contains("fnd_session_api"))
            {
                yield return new TaskConfigurationError(
                    "Warning: Fnd_Session API Usage detected. Modifying the user session could affect/invalidate IFS Application Server sessions used by other clients and is not recommended.", false);
            }
        }

        /// <summary>
        /// A null element, or one with no content such as `&lt;query runAs="x"/&gt;`, gives a blank
        /// config and its attributes are ignored. Passing any defaultValuesConfig makes the string
        /// fields empty strings rather than their defaults. Otherwise a `code` child in the
        /// namespace is required, and the un-namespaced attributes defaultValue, iterator and runAs
        /// are read, with "" when absent.
        /// </summary>
        public static DatabaseTaskConfig ParseTaskConfig(XElement element, XNamespace nameSpace, DatabaseTaskConfig defaultValuesConfig = null)
        {
            if (element == null || element.IsEmpty)
            {
                if (defaultValuesConfig != null)
                {
                    return new DatabaseTaskConfig
                    {
                        Code = string.Empty,
                        DefaultValueCbChecked = false,
                        DefaultValue = string.Empty,
                        Iterator = string.Empty,
                        RunAs = string.Empty
                    };
                }
                else
                {
                    return new DatabaseTaskConfig();
                }

            }

            var taskConfig = new DatabaseTaskConfig();
            var code = element.Element(nameSpace + "code");
            if (code == null)
            {
                throw new ArgumentException("Missing 'code' element in configuration", "commandConfigurationEl");
            }

            taskConfig.Code = code.Value;
            var defaultValueAttribute = element.Attribute("defaultValue");
            // DefaultValueCbChecked records only whether the attribute exists, so defaultValue=""
            // still counts as checked.
            taskConfig.DefaultValueCbChecked = defaultValueAttribute != null;
            taskConfig.DefaultValue = defaultValueAttribute != null ? defaultValueAttribute.Value : "";
            var iteratorAttr = element.Attribute("iterator");
            taskConfig.Iterator = iteratorAttr != null ? iteratorAttr.Value : "";
            var runAsAttr = element.Attribute("runAs");
            taskConfig.RunAs = runAsAttr != null ? runAsAttr.Value : "";

            return taskConfig;
        }
    }
}
