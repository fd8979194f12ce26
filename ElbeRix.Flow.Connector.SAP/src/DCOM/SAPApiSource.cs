/*
 * Connects a flow connector to an ERP system through COM logon and function controls, reading
 * design-time metadata and running one configured remote function with its parameters, structures
 * and tables. One session is held in shared fields: the connection, both controls, loggedIn and
 * the session credentials. Each metadata reader and ExecuteBAPI opens the session on demand
 * through InitConnection, and Disconnect and TestCredentials clear loggedIn so the next call logs
 * on again. ExecuteBAPI resolves templated inputs against flow values, fills and calls the
 * function, may commit, then yields named outputs; ExecuteQuery drains those into one record. Log
 * text goes through a delegate set in the constructor that appends timestamped lines to a
 * configured file under a lock shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
// ReSharper disable PossibleNullReferenceException
namespace ElbeRix.Flow.Connector.SAP.DCOM
{
    /// <summary>
    /// Wraps one signed-in ERP session for a connector configuration. The session is opened on
    /// demand and reused while loggedIn stays true. Design-time reads and task runs share the same
    /// logon and function controls; a task run reuses the session only when its credentials match.
    /// </summary>
    internal class SAPApiSource : ISAPApiSource, IApiSource
    {
        /// <summary>
        /// Holds the result of the last Logon call. Every metadata reader and ExecuteBAPI test it
        /// before logging on, and Disconnect and TestCredentials set it back to false.
        /// </summary>
        private bool loggedIn;
        /// <summary>
        /// Credentials handed to the last InitConnection after its fallback to the configured user.
        /// ExecuteBAPI compares them with a run's credentials to decide whether the open session
        /// can be reused.
        /// </summary>
        private string sessionUser;
        private string sessionPassword;
        /// <summary>
        /// Both controls are replaced by new instances on every InitConnection, so the function
        /// control's Connection is set again before each function is added.
        /// </summary>
        private SAPLogonCtrl.SAPLogonControlClass logonControl;
        private SAPFunctionsOCX.SAPFunctionsClass functionControl;
        private SAPLogonCtrl.Connection connection;
        private readonly SAPConnectorConfiguration sapConfiguration;
        /// <summary>
        /// Static, so file writes from every instance are serialized, including instances that
        /// write to the same logging path.
        /// </summary>
        private static readonly object Padlock = new object();

        public IFlowConnectorPrivateStorage Storage { get; set; }
        
        /// <summary>
        /// Output name under which ExecuteBAPI yields the message when the function cannot be
        /// created.
        /// </summary>
        public string ERROR_KEY { get; } = "error";

        public SAPApiSource(SAPConnectorConfiguration configuration, IFlowConnectorPrivateStorage storage)
        {
            // The logger is set first so Log works from construction on; WriteToLog reads
            // sapConfiguration only when called, after the next line has assigned it.
            SetLogger(WriteToLog);

            sapConfiguration = configuration;
            // Storage is split per connection identity: server, system number, client and user
            // joined by dots, for example "host.00.100.USER", so different logons keep separate
            // private data.
            var path = $"{sapConfiguration.ApplicationServer}.{sapConfiguration.SystemNumber}.{sapConfiguration.Client}.{sapConfiguration.UserName}";
            Storage = storage;
            storage.SetSubPath(path);
        }

        //
        // Summary:
        //     Restrict execution of executable parts (task) to one thread, usefull for connectors
        //     that integrate with DCOM.
        // Remarks:
        //     If false, connector will run on task thread pool as most connectors do, if true
        //     then runtime will be configured so that connector supports DCOM broker (or other
        //     single threaded compartment by invocation over secondary thread) integration
        public bool MustRunOnSingleThreadedApartmentThread => true;

        /// <summary>
        ///     Synchronous execution of query for RFC connector.
        /// </summary>
        /// <param name="configuration">The configuration of the task to run.</param>
        /// <param name="trinketDictionary">Dictionary with the actual (final) templated values read from configuration.</param>
        /// <param name="packingKit">Contains internal settings for packing.</param>
        /// <param name="userName">The user name credential field value.</param>
        /// <param name="password">The password credential field value</param>
        public Trinket ExecuteQuery(SAPConnectorTaskConfiguration configuration,
            Dictionary<string, Trinket> trinketDictionary, ITreasurer treasurer, IPackingKit packingKit, string userName, string password)
        {
            // Blocks the calling thread until every result pair has been drained. The enumeration
            // starts on the calling thread, the single-threaded apartment thread the task runs this
            // on, so the COM controls are created and called there. That thread has no
            // synchronization context, so awaits inside ExecuteBAPI do not need it to resume.
            // Duplicate output names are left to RecordTrinket to handle.
            return new RecordTrinket(ExecuteBAPI(configuration, trinketDictionary, treasurer, packingKit, userName, password).ToListAsync().GetAwaiter().GetResult());
        }

        /// <summary>
        /// Prefers the runtime credentials; only when the configured user name is empty are the
        /// design-time user and password used. The password goes with its user even when it is
        /// empty. executeFunction stays false, so a failed logon throws.
        /// </summary>
        private void InitConnectionDesignOrGlobal()
        {
            var user = string.Empty;
            var pass = string.Empty;
            if (!string.IsNullOrEmpty(sapConfiguration.UserName))
            {
                user = sapConfiguration.UserName;
                pass = sapConfiguration.Password;
            }
            else
            {
                user = sapConfiguration.DesignUserName;
                pass = sapConfiguration.DesignPassword;
            }
            InitConnection(user, pass);
        }
   
        /// <summary>
        /// With executeFunction true, a failed logon does not throw here. The later function calls
        /// then run against an unconnected session. When user is empty, the configured user and
        /// password replace both arguments, so a password passed with no user is ignored.
        /// </summary>
        public void InitConnection(string user = null, string pwd = null, bool executeFunction = false)
        {
            // The user name decides the fallback: an empty user replaces both values, whatever
            // password was passed.
            if (string.IsNullOrEmpty(user))
            {
                user = sapConfiguration.UserName;
                pwd = sapConfiguration.Password;
            }
            // The credentials are stored before the logon is tried, so they are set even when the
            // logon then fails.
            sessionUser = user;
            sessionPassword = pwd;
            // This method does not log off the previous connection; ExecuteBAPI and
            // TestCredentials call Disconnect before reaching it.
            logonControl = new SAPLogonCtrl.SAPLogonControlClass();
            functionControl = new SAPFunctionsOCX.SAPFunctionsClass
            {
            };
            logonControl.TraceLevel = 3;
            logonControl.ApplicationServer = sapConfiguration.ApplicationServer;
            logonControl.SystemNumber = sapConfiguration.SystemNumber;
            logonControl.Client = sapConfiguration.Client;
            logonControl.Language = sapConfiguration.Language;
            logonControl.User = user;
            logonControl.Password = pwd;
            // The ";NC01;" prefix becomes a semicolon-separated field after WriteToLog's date and
            // time. The password is not written.
            Log(";NC01;InitConnection: {0} {1} {2} {3} {4} ", sapConfiguration.ApplicationServer,
                sapConfiguration.SystemNumber, sapConfiguration.Client, sapConfiguration.Language, sapConfiguration.UserName);
            connection = (SAPLogonCtrl.Connection)logonControl.NewConnection();
             // loggedIn takes the value returned by Logon, while the check below tests
             // IsConnected.
             loggedIn = connection.Logon(0, true);
            // Only design-time and test logons throw here; with executeFunction true the run goes
            // on and the failure surfaces at the first function Add or Call.
            if (connection.IsConnected != SAPLogonCtrl.CRfcConnectionStatus.tloRfcConnected && !executeFunction)
            {
                throw new AuthenticationFailedException();
            }
            Log(";NC02;Connected to SAP");
        }

        /// <summary>
        /// Copies a COM table into a DataTable: columns are typed from their RFC types, then rows
        /// are read cell by cell by column name. A null source gives null, and any unlisted RFC
        /// type aborts with ArgumentException naming the type.
        /// </summary>
        private static DataTable TranslateToDataTable(SAPTableFactoryCtrl.Table source,
            Action<string, object[]> logger = null)
        {
            logger?.Invoke("TranslateToDataTable: {0}", new object[] {source == null ? "source is null" : source.Name});
            if (source == null) return null;
            var retVal = new DataTable(source.Name);
                
            // add columns
            logger?.Invoke("\t- Creating columns", null);
            var columns = (SAPTableFactoryCtrl.Columns)source.Columns;
            var colInfos = new StringBuilder();
            // The COM columns collection is indexed from 1, so the loop runs from 1 to Count
            // inclusive.
            for (var i = 1; i <= columns.Count; i++)
            {
                var col = (SAPTableFactoryCtrl.Column)columns[i];
                Type columnType;
                switch (col.Type)
                {
                    // CHAR and NUM both become strings, so numeric text keeps its leading zeros.
                    case SAPTableFactoryCtrl.CRFCType.CRFCTYPE_CHAR:
                    case SAPTableFactoryCtrl.CRFCType.CRFCTYPE_NUM:
                        columnType = typeof(string);
                        break;
                    case SAPTableFactoryCtrl.CRFCType.CRFCTYPE_DATE:
                    case SAPTableFactoryCtrl.CRFCType.CRFCTYPE_TIME:
                        columnType = typeof(DateTime);
                        break;
                    case SAPTableFactoryCtrl.CRFCType.CRFCTYPE_FLOAT:
                        columnType = typeof(float);
                        break;
                    // Integer widths map to the nearest .NET type: INT to long, INT2 to short,
                    // INT1 to byte.
                    case SAPTableFactoryCtrl.CRFCType.CRFCTYPE_INT:
                        columnType = typeof(long);
                        break;
                    case SAPTableFactoryCtrl.CRFCType.CRFCTYPE_INT2:
                        columnType = typeof(short);
                        break;
                    case SAPTableFactoryCtrl.CRFCType.CRFCTYPE_INT1:
                        columnType = typeof(byte);
                        break;
                    default:
                        logger?.Invoke("\t- Unsupported SAP type: {0}", new object[] {col.Type});
                        throw new ArgumentException("Unsupported SAP type: " + col.Type);
                }
                var dataColumn = new DataColumn(col.Name, columnType);
                retVal.Columns.Add(dataColumn);
                // The column list is built only for logging, joined by backslashes, so columns A,
                // B and C log as "A\B\C".
                if (logger != null)
                    colInfos.Append((string.IsNullOrEmpty(colInfos.ToString()) ? string.Empty : "\\")
                                                       + dataColumn.ColumnName);
            }
            logger?.Invoke("\t- Column names: " + colInfos, null);
            // add rows
            logger?.Invoke("\t- Transfering values to table", null);
            var colTypes = retVal.Columns.Cast<DataColumn>()
                .Select(c => new { Name = c.ColumnName, Type = c.DataType }).ToList();
            // Rows are also indexed from 1, up to RowCount inclusive; each cell is read by row
            // number and column name.
            for (var j = 1; j <= source.RowCount; j++)
            {
                // The same builder is reused to log each row's values, so it is cleared per row.
                colInfos.Clear();
                var dr = retVal.NewRow();
                foreach (var ct in colTypes)
                {
                    if (ct.Type == typeof(DateTime))
                    {
                        // A direct unboxing cast, so the control must return a boxed DateTime for
                        // date and time columns, otherwise InvalidCastException is thrown.
                        dr[ct.Name] = (DateTime)source.Value[j, ct.Name];
                    }
                    else if (ct.Type == typeof(int))
                    {
                        dr[ct.Name] = (int)source.Value[j, ct.Name];
                    }
                    else
                    {
                        dr[ct.Name] = source.Value[j, ct.Name];
                    }

                    if (logger != null)
                        colInfos.Append((string.IsNullOrEmpty(colInfos.ToString()) ? string.Empty : "\\")
                                        + dr[ct.Name]);
                }
                retVal.Rows.Add(dr);
                logger?.Invoke("\t- Data: " + colInfos, null);
            }
            // Marks all added rows as unchanged before the copy is taken.
            retVal.AcceptChanges();
            logger?.Invoke("\t- Returning table", null);
            // No sort or filter is set on the default view, so ToTable returns a new table with
            // the same columns and rows in their added order.
            return retVal.DefaultView.ToTable();
        }

        /// <summary>
        /// Returns a whole sap table from given function name.
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="tableName"></param>
        /// <param name="inputValues">Key as parameter name and value as parameter value.</param> 
        private SAPTableFactoryCtrl.Table GetSapTable(string functionName, string tableName,
            Dictionary<string, string> inputValues = null)
        {
            // A null input dictionary is logged as an empty list; otherwise pairs appear as
            // "KEY=value" joined by commas.
            Log("GetSapTable: function: {0} table name: {1} input variables: {2}",
                functionName, tableName, string.Join(",", (inputValues ?? new Dictionary<string, string>())
                                                     .Select(kvp => kvp.Key + "=" + kvp.Value).ToArray()));
            // Opens the session if needed, so this helper works even when called without a prior
            // logon.
            if (!loggedIn)
            {
                InitConnectionDesignOrGlobal();
            }
            // Binds the function control to the current connection, which InitConnection may have
            // replaced since the last call.
            functionControl.Connection = connection;
            var function = (SAPFunctionsOCX.Function)functionControl.Add(functionName);
            if (inputValues != null)
            {
                // Fill input values
                foreach (var pair in inputValues)
                {
                    Log("\t- Adding parameter {0}={1}", pair.Key, pair.Value);
                    // Unknown parameter names are logged as warnings and skipped, so the call
                    // still runs with the remaining values.
                    var parameter = (SAPFunctionsOCX.Parameter)function.Exports[pair.Key];
                    if (parameter == null)
                    {
                        Log("*** Warning: Unable to find Export parameter: {0}", pair.Key);
                        continue;
                    }
                    parameter.Value = pair.Value;
                }
            }
            Log("\t- Calling function...");
            // When Call returns false, LastError is invoked and execution goes on to read the
            // named table.
            if (!function.Call())
            {
                connection.LastError();
            }
            Log("\t- Call completed.");
            // The table is looked up by name on the function's Tables collection;
            // TranslateToDataTable turns a null result into a null DataTable.
            return (SAPTableFactoryCtrl.Table)((SAPTableFactoryCtrl.Tables)function.Tables).Item[tableName];
        }

        /// <summary>
        /// Reads the COMPONENTS table with COMP set to "*"; the function name depends on the
        /// configured basis level as explained below.
        /// </summary>
        public DataTable GetHierarchy()
        {
            Log("GetHierarchy");
            if (!loggedIn)
            {
                InitConnectionDesignOrGlobal();
            }
            var functionName = "/ELBERIX/APPLICATION_COMP";
            // Only the exact string "No" selects the Z-prefixed function. Any other value,
            // including null or "no", selects the /ELBERIX/ function.
            if (sapConfiguration.IsBasisLevel753Plus == "No")
            {
                functionName = "ZNCFLOW_APPLICATION_COMPONENT";
            }
            // Log is passed as the converter's logger, so column names and every row's values are
            // written to the log file.
            return TranslateToDataTable(
                GetSapTable(functionName, "COMPONENTS", new Dictionary<string, string>
                {
                    {"COMP", "*"}
                }), Log);
        }

        /// <summary>
        /// Reads the BAPILIST table of BAPI_MONITOR_GETLIST, which is called with no input values.
        /// </summary>
        public DataTable GetBAPIDetails()
        {
            Log("GetBAPIDetails");
            if (!loggedIn)
            {
                InitConnectionDesignOrGlobal();
            }
            return TranslateToDataTable(GetSapTable("BAPI_MONITOR_GETLIST", "BAPILIST"), Log);
        }

        /// <summary>
        /// The argument is sent as FUNCNAME and the PARAMS table of the returned interface is
        /// converted.
        /// </summary>
        public DataTable GetBAPIParams(string paramName)
        {
            Log("GetBAPIParams: {0}", paramName);
            if (!loggedIn)
            {
                InitConnectionDesignOrGlobal();
            }
            return TranslateToDataTable(GetSapTable("RFC_GET_FUNCTION_INTERFACE", "PARAMS", new Dictionary<string, string>
            {
                {"FUNCNAME", paramName}
            }), Log);
        }

        /// <summary>
        /// Uses the same exact "No" rule as GetHierarchy to choose the function, passing tableName
        /// as TABNAME and returning DFIES_TAB.
        /// </summary>
        public DataTable GetTableStructure(string tableName)
        {
            Log("GetTableStructure");
            if (!loggedIn)
            {
                InitConnectionDesignOrGlobal();
            }
           
            var functionName = "/ELBERIX/DDIF_FIELDINFO_GET";
            if (sapConfiguration.IsBasisLevel753Plus == "No")
            {
                functionName = "ZNCFLOW_DDIF_FIELDINFO_GET";
            }
            return TranslateToDataTable(GetSapTable(functionName, "DFIES_TAB", new Dictionary<string, string>
            {
                {"TABNAME", tableName}
            }), Log);
        }
        
        /// <summary>
        /// Runs the configured function as an async iterator, so no logon or call happens until
        /// enumeration starts. Inputs are resolved and written into the function in a fixed order:
        /// import parameters, import structures, input tables. Then the function is called,
        /// optionally committed, and outputs are yielded one pair at a time: export structures
        /// first, then output tables. Resolved import values are written back into the
        /// configuration's dictionaries.
        /// </summary>
        public async IAsyncEnumerable<KeyValuePair<string, Trinket>> ExecuteBAPI(SAPConnectorTaskConfiguration configuration,
            IDictionary<string, Trinket> input, ITreasurer treasurer, IPackingKit packingKit, string userName, string password)
        {
            Log(";NC00;Connector Start");
            // An open session is kept only when its stored credentials match this run's. An empty
            // userName is compared with the configured user and password. For example, a session
            // opened as "A" is closed when the run passes "B", and a new logon follows.
            if(loggedIn && (string.IsNullOrEmpty(userName)
                ? (sessionUser != sapConfiguration.UserName || sessionPassword != sapConfiguration.Password)
                : (sessionUser != userName || sessionPassword != password)))
            {
                Disconnect();
            }
            if(!loggedIn)
            {
                // executeFunction is true, so a failed logon does not throw here.
                InitConnection(userName, password, true);
            }
            try
            {
                DataRow dataRow;
                SAPFunctionsOCX.Function function = null;
                var msg = "";
                // Failure to create the function is not thrown; its message is turned into an
                // output pair below.
                try
                {
                    functionControl.Connection = connection;
                    function = (SAPFunctionsOCX.Function)functionControl.Add(configuration.BapiName);
                }
                catch (Exception e)
                {
                    msg = e.Message;
                }

                if (!string.IsNullOrEmpty(msg))
                {
                    // The run ends with only the error pair; the finally block still clears the
                    // function control.
                    yield return new KeyValuePair<string, Trinket>(ERROR_KEY, StringTrinket.Create(msg));
                    yield break;
                }

                Log("\t- Import parameter handling");
                // The keys are taken as a list before any value is rewritten, so the loop does not
                // enumerate the dictionary it writes to.
                var importParams = configuration.ImportParams.Keys.ToList();  
                foreach (var impPrm in importParams)
                {
                    // Each import template is resolved against the flow input values and replaces
                    // its template text.
                    configuration.ImportParams[impPrm] =
                        await new TemplateString(configuration.ImportParams[impPrm]).ResolveToString(new TrinketDictionary(input));
                }

                Log("\t\tImport parameters: {0}", string.Join(", ", configuration.ImportParams
                                                                                .Select(kvp => kvp.Key + "=" + kvp.Value).ToArray()));

                foreach (var imp in importParams)
                {
                    // A name the function does not have gives a null parameter, and the assignment
                    // on the next lines throws.
                    var parameter = (SAPFunctionsOCX.Parameter)function.Exports[imp];
                    Log("\t\tSetting parameter: {0} = {1}", imp, configuration.ImportParams[imp]);
                    parameter.Value = configuration.ImportParams[imp];
                }

                Log("\t- Import structures handling");
                // Each structure's field templates are resolved in place, as with the import
                // parameters.
                var structs = configuration.ImportStructs.ToList();
                foreach (var keyValuePair in structs)
                {
                    Dictionary<string, string> dict = keyValuePair.Value;
                    List<KeyValuePair<string, string>> items = dict.ToList();
                    foreach (var item in items)
                    {
                        dict[item.Key] =
                            await new TemplateString(item.Value).ResolveToString(new TrinketDictionary(input));
                        Log("\t\t Imported structures handling: {0} {1}", dict, item);
                    }
                }
                // Structure fields are filled by position: i starts at 1 and follows the
                // dictionary's key order, so the first key fills field 1 and the second fills
                // field 2, whatever the keys are named.
                foreach (var imp in configuration.ImportStructs.Keys) {
                      Log("\t- ImportStructs", imp);
                    // this is the bapi request / row / profile 
                    int i = 1;
                    foreach (var row  in configuration.ImportStructs[imp].Keys)
                    {
                        ((SAPFunctionsOCX.Structure)function.Exports[imp]).Value[i++] =
                            configuration.ImportStructs[imp][row];
                    }
                }

                Log("\t- Import tables handling");
                // Each input table gets one row built from the flow inputs when it has no iterator
                // path, or one row per record of the iterator's table otherwise.
                foreach (var key in configuration.InputTables.Keys) {

                    // No iterator - just one row with field value pairs
                    if (string.IsNullOrEmpty(configuration.InputTables[key].IteratorPath))
                    {
                        // AppendRow adds an empty row to the named table; fields are set by name
                        // through dynamic dispatch with native values converted from the resolved
                        // trinkets.
                        dynamic row = (SAPTableFactoryCtrl.Row)((SAPTableFactoryCtrl.Table)((SAPTableFactoryCtrl.Tables)function.Tables)[key]).AppendRow();
                        foreach(var field in configuration.InputTables[key].PropertyValues.Keys)
                        {
                            row[field] = (await new TemplateString(configuration.InputTables[key].PropertyValues[field]).ResolveToTrinket(new TrinketDictionary(input)))
                                .ToNativeType();
                        }
                        continue;
                    }

                    // With an iterator, we need to get multiple records from our varaible or run a query
                    // and then iterate over them. A row is added per each record accessible.
                    var iterator = (TableTrinket)await VariableUsage.Parse(configuration.InputTables[key].IteratorPath, WorkflowVariable.VariableType.Input)
                        .ResolveTrinket(new TrinketDictionary(input));

                    // get reader that will allow us to iterate
                    using(var reader = await iterator.GetReader())
                    {
                        // each record is one row for our SapTable
                        while(await reader.Read())
                        {
                            // Here templates are resolved against the current record's fields
                            // only, not against the flow input values.
                            dynamic row = (SAPTableFactoryCtrl.Row)((SAPTableFactoryCtrl.Table)((SAPTableFactoryCtrl.Tables)function.Tables)[key]).AppendRow();
                            //'dict<field, template> -> dict<field (RfcField), value>' 
                            foreach(var field in configuration.InputTables[key].PropertyValues.Keys)
                            {
                                // The reader is in the context of the single instance of the record we've
                                // obtained from our iterator.  With this, we can then resolve all of the template
                                // values
                                row[field] = (await new TemplateString(configuration.InputTables[key].PropertyValues[field]).ResolveToTrinket(
                                    reader.ToRecordTrinket(iterator.FieldNames).ToTrinketDictionary()))
                                    .ToNativeType();
                            }
                        }
                    }
                }
                Log($";NC03;Executing BAPI {configuration.BapiName}");
                // A false Call result invokes LastError; the run is stopped by the return-code
                // check that follows.
                if (!function.Call())
                {
                    connection.LastError();
                }
                if (function.ReturnCode != SAPFunctionsOCX.RFC_RC.RFC_OK)
                {
                    throw new Exception($"Function call {configuration.BapiName} returned {function.ReturnCode}");
                }
                
                // Commits when the function name contains "CREATEFROMDATA", an ordinal
                // case-sensitive test, or when the task is not reversible. A reversible task whose
                // name lacks that text is not committed here.
                if (configuration.BapiName.Contains("CREATEFROMDATA") || !configuration.IsReversible)
                {
                    Log(";NC04;Committing data");
                    // The commit function is added to the same control and so runs on the same
                    // connection, with WAIT set to "X".
                    var commitFunction = (SAPFunctionsOCX.Function)functionControl.Add("BAPI_TRANSACTION_COMMIT");
                    ((SAPFunctionsOCX.Parameter)commitFunction.Exports["WAIT"]).Value = "X";
                    if (!commitFunction.Call())
                    {
                        connection.LastError();
                    }
                    // The message names the original function, not the commit function.
                    if (commitFunction.ReturnCode != SAPFunctionsOCX.RFC_RC.RFC_OK)
                    {
                        throw new Exception(
                            $"Function call {configuration.BapiName} returned {commitFunction.ReturnCode} when commiting.");
                    }
                }
                Log(";NC05;BAPI Executed");
                Log(";NC06;Generate output to flow");
                // Each export structure is a DataTable describing one output: with more than one
                // column it is read as a structure by position, with one column as a single
                // parameter.
                foreach (var structure in configuration.ExportStructures)
                {
                    if (structure.Columns.Count > 1)
                    {
                        // Imports hold the values the function returns; a missing name is skipped
                        // and yields nothing.
                        var result = (SAPFunctionsOCX.Structure)function.Imports[structure.TableName];
                        if (result == null)
                        {
                            continue;
                        }
                        // The new row is never added to the table; it only collects the values for
                        // the record yielded below.
                        dataRow = structure.NewRow();
                        // Structure fields are read by position from 1, so column order must match
                        // the structure's field order.
                        var i = 1;
                        foreach (DataColumn column in structure.Columns)
                        {
                            if (column.DataType == typeof(DateTime))
                            {
                                dataRow[column.ColumnName] = (DateTime)result.Value[i++];
                            }
                            else if (column.DataType == typeof(int))
                            {
                                dataRow[column.ColumnName] = (int)result.Value[i++];
                            }
                            else
                            {
                                dataRow[column.ColumnName] = result.Value[i++];
                            }
                        }
                        Log("\t\tStructure {0} {1}", structure.Columns.Count, structure.TableName);
                        // Every field becomes a string through ToString, whatever the column type.
                        yield return new KeyValuePair<string, Trinket>(structure.TableName, new RecordTrinket(structure.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName,
                                     c => (Trinket)StringTrinket.Create(dataRow[c].ToString()))));
                        continue;
                    }
                    // A single-column description reads one parameter, typed by its RFC type.
                    var parameter = (SAPFunctionsOCX.Parameter) function.Imports[structure.TableName];
                    if (parameter == null)
                    {
                        continue;
                    }
                    Trinket trinket;
                    switch (parameter.SAPType)
                    {
                        case SAPFunctionsOCX.CRFCType.CRFCTYPE_DATE:
                        case SAPFunctionsOCX.CRFCType.CRFCTYPE_TIME:
                            trinket = new DateTimeTrinket((DateTime)parameter.Value);
                            break;
                        case SAPFunctionsOCX.CRFCType.CRFCTYPE_NUM:
                            // NUM is kept as text, so long values and leading zeros are kept.
                            trinket = StringTrinket.Create(parameter.Value.ToString());
                            break;
                        case SAPFunctionsOCX.CRFCType.CRFCTYPE_INT2:
                        case SAPFunctionsOCX.CRFCType.CRFCTYPE_INT1:
                            // INT2 and INT1 values are parsed from their text. INT is not listed
                            // here, so it falls through to a string.
                            trinket = NumericTrinket.Create(int.Parse(parameter.Value.ToString()));
                            break;
                        case SAPFunctionsOCX.CRFCType.CRFCTYPE_FLOAT:
                            // decimal.Parse uses the current culture here, and NumberStyles.Float
                            // accepts exponents, so "1.5E3" gives 1500.
                            trinket = NumericTrinket.Create(decimal.Parse(parameter.Value.ToString(), NumberStyles.Float));
                            break;
                        default:
                            trinket = StringTrinket.Create(parameter.Value.ToString());
                            break;
                    }
                    Log("\t\tSingle column single value {0} {1} {2}", trinket, structure.Columns[0].ColumnName,  structure.TableName);
                    // The single value becomes a one-field record keyed by the description's only
                    // column name.
                    yield return new KeyValuePair<string, Trinket>(structure.TableName, new RecordTrinket(new Dictionary<string, Trinket>
                    {
                        {structure.Columns[0].ColumnName, trinket}
                    }));
                }
                var retVal = (SAPTableFactoryCtrl.Tables)function.Tables;
                foreach (var structure in  configuration.OutputTables)
                {
                    // A missing table adds no rows, yet the description is still yielded as a
                    // table.
                    var table = (SAPTableFactoryCtrl.Table)retVal.Item[structure.TableName];
                    if (table != null)
                        for (var i = 1; i <= table.RowCount; i++)
                        {
                            dataRow = structure.NewRow();
                            foreach (DataColumn column in structure.Columns)
                            {
                                if (column.DataType == typeof(DateTime))
                                {
                                    // Output cells are read by row number from 1 and by column
                                    // name, with the same type handling as TranslateToDataTable.
                                    dataRow[column.ColumnName] = (DateTime) table.Value[i, column.ColumnName];
                                }
                                else if (column.DataType == typeof(int))
                                {
                                    dataRow[column.ColumnName] = (int)table.Value[i, column.ColumnName];
                                }
                                else
                                {
                                    dataRow[column.ColumnName] = table.Value[i, column.ColumnName];
                                }
                            }
                            structure.Rows.Add(dataRow);
                        }
                    structure.AcceptChanges();
                    var columnNames = structure.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
                    Log("\t\tOutput table {0} {1} ", structure.TableName,   columnNames.Count);
                    // The yield sits inside the using block, so the reader is disposed when the
                    // consumer asks for the next pair or disposes the enumeration. FromReader
                    // packs the rows through the treasurer and packing kit.
                    using (var reader = new DataTableTrinketReader(structure.CreateDataReader(), columnNames))
                    {
                        yield return new KeyValuePair<string, Trinket>(structure.TableName,
                            new TableTrinket(
                                await TreasureTableTrinketDataProvider.FromReader(reader, columnNames, treasurer, packingKit)));
                    }
                }
            }
            finally
            {
                // Runs on success, on the early error break, on any exception and on early
                // disposal of the enumerator, clearing the functions added to the control. The
                // session itself stays logged in.
                functionControl.RemoveAll();
            }
            // ReSharper restore PossibleNullReferenceException
        }
        /// <summary>
        /// Only null arguments fall back to the configured values; an empty password throws at
        /// once. An empty but non-null user stays empty, and InitConnection then swaps in both
        /// configured user and password. Every failure inside the block becomes
        /// AuthenticationFailedException.
        /// </summary>
        public void TestCredentials(string userName, string password)
        {
            var user = userName ?? sapConfiguration.UserName;
            var pwd = password ?? sapConfiguration.Password;

            if (string.IsNullOrEmpty(pwd))
                throw new AuthenticationFailedException();
            try
            {
                // Any existing session is closed first, so the supplied credentials are always
                // checked by a new logon. The session is then logged off and loggedIn reset.
                Disconnect();
                // Disconnect has just cleared loggedIn, so this test passes and InitConnection
                // runs.
                if (!loggedIn)
                {
                    InitConnection(user, pwd);
                }
                // After the test the session is closed, so the next reader or run logs on again.
                connection.Logoff();
                loggedIn = false;
            }
            catch
            {
                throw new AuthenticationFailedException();
            }
        }

	        /// <summary>
	        /// Set once by the constructor to WriteToLog; Log does nothing while it is null.
	        /// </summary>
	        private Action<string, object[]> Logger;
        public void Log(string text, params object[] parameters)
        {
            // An explicit null parameter array is replaced by an empty one so the formatter still
            // gets an array.
            Logger?.Invoke(text, parameters ?? new object[] {});
        }
        #region LOG

        /// <summary>
        /// Replaces the log target; the constructor points it at WriteToLog.
        /// </summary>
        internal void SetLogger(Action<string, object[]> action)
        {
            Logger = action;
        }

        /// <summary>
        /// Builds "date;time" followed directly by the formatted message, so markers like ";NC01;"
        /// become their own fields. If formatting throws, the raw message is written with a note
        /// instead.
        /// </summary>
        private void WriteToLog(string message, object[] parm)
        {
            string logLine = "";
            try
            {
                logLine = DateTime.Now.ToString("yyyy-MM-dd") + ";" + DateTime.Now.ToString("HH:mm:ss.ffff") + String.Format(message, parm);
            }
            catch
            {
                logLine = DateTime.Now.ToString("yyyy-MM-dd") + ";" + DateTime.Now.ToString("HH:mm:ss.ffff") + " " + message +
                          " Something went wrong with the parameters.";
            }
            // The path check sits inside the lock, so it reads the configured path while writes
            // are serialized.
            lock (Padlock)
            {
                // An empty or blank logging path turns file logging off.
                if (string.IsNullOrWhiteSpace(sapConfiguration.LoggingPath))
                {
                    return;
                }
                
                try
                {
                    // Refresh makes Exists current before choosing between creating the file, with
                    // its folder, and appending to it.
                    var logFile = new FileInfo(sapConfiguration.LoggingPath);
                    logFile.Refresh();
                    StreamWriter logWriter;
                    if (!logFile.Exists)
                    {
                        if (logFile.Directory != null && !logFile.Directory.Exists)
                        {
                            logFile.Directory.Create();
                        }
                        logWriter = logFile.CreateText();
                    }
                    else
                    {
                        logWriter = logFile.AppendText();
                    }

                    logWriter.WriteLine(logLine);
                    logWriter.Flush();
                    logWriter.Dispose();
                }
                catch
                {
                    // do nothing
                }
            }
        }
        #endregion

        /// <summary>
        /// Errors from Logoff are ignored and loggedIn is cleared in every case, so the next call
        /// always logs on again. The connection and controls are kept until InitConnection replaces
        /// them.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                connection?.Logoff();
            }
            catch
            {
            }
            loggedIn = false;
        }
    }
}
