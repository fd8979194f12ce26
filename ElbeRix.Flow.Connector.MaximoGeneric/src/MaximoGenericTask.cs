/*
 * Runs one configured Maximo service method as a flow task. The constructor reads the task XML
 * into TaskConfig. FindErrors, TrySearch and GetParameterTemplates work from the method's script
 * values, and GetOutputVariable works from its response columns. Execute chooses the credentials
 * and builds a wrapper from a fresh config copy. It then lets TaskConfig replace its method with
 * the one loaded from the live WSDL, which carries over the stored values. Next it resolves
 * scripted input fields against the input trinkets, invokes the method, and returns either "Ok" or
 * a table built from the returned DataTable. Because ServiceMethod is replaced during Execute,
 * later calls on this task see the live method.
 */
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.WsRuntime;
using ElbeRix.Flow.WsRuntime.WsElements;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;


namespace ElbeRix.Flow.Connector.MaximoGeneric
{
    public class MaximoGenericTask : FlowConnectorTask, IFlowConnectorTask
    {
        /// <summary>
        /// The shared connector settings. Execute copies them instead of changing them, so per-call
        /// credentials do not leak into other tasks.
        /// </summary>
        private MaximoGenericConnectorConfig ConnectorConfig { get; }

        
        public MaximoGenericTaskConfig TaskConfig { get; set; }

        public MaximoGenericTask(XElement element, MaximoGenericConnectorConfig connectorConfig)
        {
            TaskConfig = new MaximoGenericTaskConfig();
            TaskConfig.ReadXElement(element);
            ConnectorConfig = connectorConfig;
            // The method name is left blank if the XML held no method.
            DesignerDescription = "Maximo connector for service " + TaskConfig.ServiceName + " and method " + TaskConfig.ServiceMethod?.Name;
            IsReversible = false;
        }

        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            // Requires ServiceMethod to be set; each of its script values becomes one template
            // that is checked against the variable space.
            var templates = TaskConfig.ServiceMethod.ScriptValues.Select(p => new TemplateString(p));
            return base.FindErrors(templates, variableSpace);
        }

        public bool IsReversible { get; private set; }

        /// <summary>
        /// Execute the connector task activity.
        ///
        /// First load the web service specified on the connector configuration.
        /// Second resolve the scripted input values of the service method.
        /// Third invoke the method and return its result.
        ///
        /// Note: All Date time variable are always UTC time
        /// </summary>
        /// <returns>Status of connector run result.</returns>
        public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input,
            string userName, string password,
            IEnumerable<ITaskAuthorization> taskAuthorization,
            ITreasurer treasurer,
            IPackingKit packingKit,
            ITableTrinketFactory tableFactory,
            TimeMeasurement timeMeasurement)
        {
            // Both a service name and a method are needed to load the WSDL and to find the method
            // by name.
            if (TaskConfig.IsEmpty)
            {
                throw new NotSupportedException("Empty MaximoGenericTaskConfig");
            }
            
            using (var tm = timeMeasurement.Spawn("MAXIMO_CONNECTOR_TASK_EXECUTE"))
            {
                // Each credential falls back independently: for example, a given user with an
                // empty password is paired with the configured password.
                var tempUserForMethodInvokeString = string.IsNullOrEmpty(userName) ? ConnectorConfig.MaximoUser : userName;
                var tempPasswordString = string.IsNullOrEmpty(password) ? ConnectorConfig.MaximoPwd : password;

                LogExecuteInfo(tm, userName, tempUserForMethodInvokeString);

                // A new wrapper is created on every call, so its service cache starts empty and
                // the WSDL is fetched again. The WsWrapper returned here is the one used to invoke
                // the method.
                var maximoWrapper = TaskConfig.LoadWsServiceAndUpdateMethod(new MaximoGenericWrapper(new MaximoGenericConnectorConfig
                {
                    ServerName = ConnectorConfig.ServerName,
                    MaximoUser = tempUserForMethodInvokeString,
                    MaximoPwd = tempPasswordString,
                    AuthenticationTypeStr = ConnectorConfig.AuthenticationType.ToString(),
                    AuthHeaderTypeStr = ConnectorConfig.AuthHeaderType.ToString(),
                    SoapVersionStr = ConnectorConfig.SoapVersion.ToString(),
                    ProtocolTypeStr = ConnectorConfig.ProtocolType.ToString(),
                    LoggingConfiguration = new MaximoGenericConnectorLoggingConfiguration
                    {
                        LogRequests = ConnectorConfig.LoggingConfiguration.LogRequests,
                        LogResponses = ConnectorConfig.LoggingConfiguration.LogResponses,
                        LogFilePath = ConnectorConfig.LoggingConfiguration.LogFilePath
                    }
                }), ConnectorConfig.LoggingConfiguration);

                var trinkets = TrinketDictionary.FromReadOnlyDictionary(input);

                // Must follow the load. Scripts are resolved into the live method's input, which
                // the load has just filled with the stored values.
                await CalculateScripts(TaskConfig.ServiceMethod.Input, trinkets);

                // Any result that is not a DataTable, null included, yields the string trinket
                // "Ok".
                if (!(maximoWrapper.InvokeMethod(TaskConfig.ServiceMethod, tm) is DataTable result))
                {
                    return StringTrinket.Create("Ok");
                }

                // The column order comes from the DataTable and is passed to both the reader and
                // the provider, so they agree on field positions.
                var columnNames = result.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();

                // The reader disposes the DataTableReader when this block ends, which is after the
                // whole treasure has been built.
                using (var reader = new MaximoTableTrinketReader(result.CreateDataReader(), columnNames, treasurer))
                {
                    var treasure = await TreasureTableTrinketDataProvider.FromReader(reader, columnNames, treasurer, packingKit);
                    return new TableTrinket(treasure);
                }
            }
        }

        public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
        {
            var templates = TaskConfig.ServiceMethod.ScriptValues.Select(p => new TemplateString(p));
            return base.TrySearch(templates, searchCondition, out searchMatch);
        }

        public string DesignerDescription { get; private set; }

        public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            var templates = TaskConfig.ServiceMethod.ScriptValues.Select(p => new TemplateString(p));
            return base.GetParameterTemplates(templates, variableSpace, true);
        }

        public WorkflowVariable GetOutputVariable(string targetName)
        {
            if (TaskConfig.IsEmpty)
            {
                throw new NotSupportedException("Empty MaximoGenericTaskConfig");
            }

            // A table variable is declared only when the method has response columns; otherwise
            // there is no output variable.
            if (TaskConfig.ServiceMethod != null && TaskConfig.ServiceMethod.ResponseColumns.Count > 0)
            {
                return new TableVariable(targetName, TaskConfig.ServiceMethod.ResponseColumns);
            }

            return null;
        }

        /// <summary>
        /// Walks the input class tree depth-first. First it resolves this class's scripted simple
        /// fields in turn, then it recurses into each nested class field.
        /// </summary>
        private static async Task CalculateScripts(WsClass wsClass, ITrinketSpace trinkets)
        {
            foreach (var wsField in wsClass.WsFields.OfType<WsFieldType>().Where(wsField => wsField.Value.IsScriptValue))
            {
                await ResolveScript(wsField, trinkets);
            }

            foreach (var wsField in wsClass.WsFields.OfType<WsFieldClass>())
            {
                await CalculateScripts(wsField.WsClass, trinkets);
            }
        }

        private static async Task ResolveScript(WsFieldType wsField, ITrinketSpace trinkets)
        {
            object finalValue;
            // Binary fields resolve to a binary stream trinket. An empty script leaves the field
            // as it was instead of setting it.
            if (wsField.WsType.Type == typeof(byte[]))
            {
                if (string.IsNullOrEmpty(wsField.Value.GetScriptValue()))
                {
                    return;
                }

                finalValue = await new TemplateString(wsField.Value.GetScriptValue()).ResolveToTrinket<BinaryStreamTrinket>(trinkets);
            }
            else
            {
                // Every non-binary field receives the resolved text as a string.
                finalValue = await new TemplateString(wsField.Value.GetScriptValue()).ResolveToString(trinkets);
            }

            wsField.Value.Set(finalValue, false);
        }

        private void LogExecuteInfo(ITimeMeasurement timeMeasurement, string userConfigurationUserName, string methodInvokeUserName)
        {
            // The three lines show in the log which source supplied the effective user; passwords
            // are not logged.
            timeMeasurement.LogContextInfo($"Maximo user (connector configuration): {ConnectorConfig.MaximoUser}");
            timeMeasurement.LogContextInfo($"Maximo user (user configuration): {userConfigurationUserName}");
            timeMeasurement.LogContextInfo($"Maximo user (method invoke): {methodInvokeUserName}");
        }
    }
}
