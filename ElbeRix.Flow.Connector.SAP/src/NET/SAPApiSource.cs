/*
 * Connects the flow engine to an SAP system through the SAP .NET Connector. It builds RFC
 * connection parameters from the connector configuration and looks up function modules. It fills
 * their import parameters, structures and tables from flow input, invokes them, and turns the
 * exports and tables back into trinkets. ExecuteBAPI and TestCredentials rebuild the shared
 * rfcConfigParameters field on each call, while the design-time lookups only build it when it is
 * still null. ExecuteBAPI runs in a fixed order: connection parameters, imports, invoke and
 * optional commit in one stateful session, then the yielded results. Logging goes through a
 * replaceable delegate that by default appends to one file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using SAP.Middleware.Connector;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Connector.SAP.NET
{
    internal class SAPApiSource : ISAPApiSource
    {
        /// <summary>
        /// Connection parameters for the destination manager. CreateRfcConfigParameters replaces
        /// the whole object each time it runs, so the most recent build decides which credentials
        /// every later call uses.
        /// </summary>
        private RfcConfigParameters rfcConfigParameters;
        private readonly string loggingPath;
        private readonly SAPConnectorConfiguration configuration;
        /// <summary>
        /// Static, so every instance writes its log lines under the same lock, even when instances
        /// point at different log files.
        /// </summary>
        private static readonly object Padlock = new object();
        /// <summary>
        /// Starts as WriteToLog in the constructor and can be swapped through SetLogger; Log does
        /// nothing when it is null.
        /// </summary>
        private Action<string, object[]> Logger;

        /// <summary>
        /// Derives a per-connection storage sub path from server, system number, client and user,
        /// joined by dots. Any character that is invalid in a file name becomes '_'. For example,
        /// server "srv/a", client "100" and user "USER1" give "srv_a.&lt;system
        /// number&gt;.100.USER1", because '/' is invalid on every platform. SetSubPath runs before
        /// the storage is kept, so the object exposed through Storage is already scoped to this
        /// connection.
        /// </summary>
        public SAPApiSource(SAPConnectorConfiguration configuration, IFlowConnectorPrivateStorage storage)
        {
            this.SetLogger(this.WriteToLog);
            this.configuration = configuration;
            this.loggingPath = configuration.LoggingPath;
            string subPath = $"{this.configuration.ApplicationServer}.{this.configuration.SystemNumber}.{this.configuration.Client}.{this.configuration.UserName}";
            foreach (var c in Path.GetInvalidFileNameChars()) subPath = subPath.Replace(c, '_');
            storage.SetSubPath(subPath);
            this.Storage = storage;
        }

        public IFlowConnectorPrivateStorage Storage { get; set; }

        public bool MustRunOnSingleThreadedApartmentThread => false;

        /// <summary>
        /// Builds a fresh parameter set. A non-blank overrideUserName wins and is paired with
        /// overridePassword as given, even if that is null. Otherwise the credentials come from the
        /// configuration based on designTime. When a design user is configured, it is also added as
        /// the repository user, so metadata lookups log on with it while the calls themselves use
        /// the chosen credentials. Advanced settings are added last, on top of the base entries.
        /// </summary>
        private void CreateRfcConfigParameters(bool designTime = true, string overrideUserName = null, string overridePassword = null)
        {
            var credentials = !string.IsNullOrWhiteSpace(overrideUserName)
                ? new Tuple<string, string>(overrideUserName, overridePassword)
                : this.GetUserAndPasswordBasedOnConfiguration(designTime);

            this.rfcConfigParameters = new RfcConfigParameters
            {
                { RfcConfigParameters.Name, this.configuration.SystemID },
                { RfcConfigParameters.AppServerHost, this.configuration.ApplicationServer },
                { RfcConfigParameters.SystemNumber, this.configuration.SystemNumber.ToString() },
                { RfcConfigParameters.SystemID, this.configuration.SystemID },
                { RfcConfigParameters.User, credentials.Item1 },
                { RfcConfigParameters.Password, credentials.Item2 },
                { RfcConfigParameters.Client, this.configuration.Client },
                { RfcConfigParameters.Language, this.configuration.Language },
            };

            if (!string.IsNullOrWhiteSpace(this.configuration.DesignUserName))
            {
                this.rfcConfigParameters.Add(RfcConfigParameters.RepositoryUser, this.configuration.DesignUserName);
                this.rfcConfigParameters.Add(RfcConfigParameters.RepositoryPassword, this.configuration.DesignPassword);
            }

            this.ApplyAdvancedConfiguration();
        }

        /// <summary>
        /// With designTime true and a non-blank DesignUserName, the design login is returned; every
        /// other case returns the runtime UserName and Password.
        /// </summary>
        private Tuple<string, string> GetUserAndPasswordBasedOnConfiguration(bool designTime)
        {
            if (designTime)
            {
                // At design time we will prioritize design login because these credentials will be used to retrieve BAPI details
                if (!string.IsNullOrWhiteSpace(this.configuration.DesignUserName))
                    return new Tuple<string, string>(this.configuration.DesignUserName, this.configuration.DesignPassword);
                
                return new Tuple<string, string>(this.configuration.UserName, this.configuration.Password);
            }

            return new Tuple<string, string>(this.configuration.UserName, this.configuration.Password);

            // At runtime we will prioritize BAPI connection because this is the connection that will be used to execute the BAPI
        }

        private void InitConnectionDesignOrGlobal()
        {
            var authUser = String.Empty;
            var authPasswd = string.Empty;

            if (!string.IsNullOrEmpty(this.configuration.UserName)) {
                authUser = this.configuration.UserName;
                authPasswd = this.configuration.Password;
            } else {
                authUser = this.configuration.DesignUserName;
                authPasswd = this.configuration.DesignPassword;
            }
        }

        /// <summary>
        /// Adds each advanced setting only when it is non-blank, and the null-conditional keeps a
        /// missing AdvancedConfiguration from throwing. Settings without a named constant on
        /// RfcConfigParameters are added under their literal key strings. Because this runs after
        /// the base entries, a key added here sits beside them in the same parameter set.
        /// </summary>
        private void ApplyAdvancedConfiguration()
        {
            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.SAPRouter))
                this.rfcConfigParameters.Add(RfcConfigParameters.SAPRouter, this.configuration.AdvancedConfiguration.SAPRouter);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.NoCompression))
                this.rfcConfigParameters.Add(RfcConfigParameters.NoCompression, this.configuration.AdvancedConfiguration.NoCompression);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.NoBasXml))
                this.rfcConfigParameters.Add("NO_BASXML", this.configuration.AdvancedConfiguration.NoBasXml);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.OnCharacterConversionError))
                this.rfcConfigParameters.Add(RfcConfigParameters.OnCharacterConversionError, this.configuration.AdvancedConfiguration.OnCharacterConversionError);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.PeakConnectionsLimit))
                this.rfcConfigParameters.Add("MAX_POOL_SIZE", this.configuration.AdvancedConfiguration.PeakConnectionsLimit);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.PoolSize))
                this.rfcConfigParameters.Add(RfcConfigParameters.PoolSize, this.configuration.AdvancedConfiguration.PoolSize);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.PoolIdleTimeout))
                this.rfcConfigParameters.Add("POOL_IDLE_TIMEOUT", this.configuration.AdvancedConfiguration.PoolIdleTimeout);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.ConnectionIdleTimeout))
                this.rfcConfigParameters.Add(RfcConfigParameters.ConnectionIdleTimeout, this.configuration.AdvancedConfiguration.ConnectionIdleTimeout);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.RepositoryConnectionIdleTimeout))
                this.rfcConfigParameters.Add("REP_CONN_IDLE_TIMEOUT", this.configuration.AdvancedConfiguration.RepositoryConnectionIdleTimeout);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.IdleCheckTime))
                this.rfcConfigParameters.Add(RfcConfigParameters.IdleCheckTime, this.configuration.AdvancedConfiguration.IdleCheckTime);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.MaxPoolWaitTime))
                this.rfcConfigParameters.Add("MAX_POOL_WAIT_TIME", this.configuration.AdvancedConfiguration.MaxPoolWaitTime);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.UseSAPCodepages))
                this.rfcConfigParameters.Add("USE_SAP_CODEPAGES", this.configuration.AdvancedConfiguration.UseSAPCodepages);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.SncSSO))
                this.rfcConfigParameters.Add("SNC_SSO", this.configuration.AdvancedConfiguration.SncSSO);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.SncLibraryPath))
                this.rfcConfigParameters.Add("SNC_LIB", this.configuration.AdvancedConfiguration.SncLibraryPath);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.AppServerService))
                this.rfcConfigParameters.Add("ASSERV", this.configuration.AdvancedConfiguration.AppServerService);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.MessageServerHost))
                this.rfcConfigParameters.Add(RfcConfigParameters.MessageServerHost, this.configuration.AdvancedConfiguration.MessageServerHost);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.MessageServerService))
                this.rfcConfigParameters.Add(RfcConfigParameters.MessageServerService, this.configuration.AdvancedConfiguration.MessageServerService);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.LogonGroup))
                this.rfcConfigParameters.Add(RfcConfigParameters.LogonGroup, this.configuration.AdvancedConfiguration.LogonGroup);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.GatewayHost))
                this.rfcConfigParameters.Add(RfcConfigParameters.GatewayHost, this.configuration.AdvancedConfiguration.GatewayHost);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.GatewayService))
                this.rfcConfigParameters.Add(RfcConfigParameters.GatewayService, this.configuration.AdvancedConfiguration.GatewayService);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.Codepage))
                this.rfcConfigParameters.Add("CODEPAGE", this.configuration.AdvancedConfiguration.Codepage);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.SncPartnerName))
                this.rfcConfigParameters.Add(RfcConfigParameters.SncPartnerName, this.configuration.AdvancedConfiguration.SncPartnerName);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.SncMyName))
                this.rfcConfigParameters.Add(RfcConfigParameters.SncMyName, this.configuration.AdvancedConfiguration.SncMyName);

            if (!string.IsNullOrWhiteSpace(this.configuration.AdvancedConfiguration?.SncMode))
                this.rfcConfigParameters.Add(RfcConfigParameters.SncMode, this.configuration.AdvancedConfiguration.SncMode);
        }

        internal void SetLogger(Action<string, object[]> action)
        {
            this.Logger = action;
        }

        /// <summary>
        /// Prefixes the message with the date, ';' and a time with four fractional digits, with no
        /// separator before the message. Callers therefore start messages with ';' or a tab:
        /// ";NC00;Connector Start" becomes "&lt;date&gt;;&lt;time&gt;;NC00;Connector Start". If
        /// string.Format throws, for example on "{0}" with no arguments, the raw message is written
        /// with a fixed note instead.
        /// </summary>
        private void WriteToLog(string message, params object[] parm)
        {
            string debuginfo = "";
            try
            {
                debuginfo = DateTime.Now.ToString("yyyy-MM-dd") + ";" + DateTime.Now.ToString("HH:mm:ss.ffff") + string.Format(message, parm);
            }
            catch
            {
                debuginfo = DateTime.Now.ToString("yyyy-MM-dd") + ";" + DateTime.Now.ToString("HH:mm:ss.ffff") + " " + message + " Something went wrong with the parameters.";
            }

            // The blank-path check sits inside the lock, so nothing is written when no log path is
            // configured, although the text has already been formatted.
            lock (SAPApiSource.Padlock)
            {
                if (string.IsNullOrWhiteSpace(this.loggingPath)) return;

                // Creates the missing directory and file on the first write and appends
                // afterwards. Any I/O failure is swallowed so that logging cannot stop a BAPI run.
                try
                {
                    var oFile = new FileInfo(this.loggingPath);
                    oFile.Refresh();
                    StreamWriter writer;
                    if (!oFile.Exists)
                    {
                        if (oFile.Directory != null && !oFile.Directory.Exists) oFile.Directory.Create();
                        writer = oFile.CreateText();
                    }
                    else
                    {
                        writer = oFile.AppendText();
                    }

                    writer.WriteLine(debuginfo);
                    writer.Flush();
                    writer.Dispose();
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Async iterator that yields one name/trinket pair per export structure or output table.
        /// Because the body is deferred, nothing connects until the caller starts enumerating.
        /// Import handling runs in the order parameters, structures, tables; each step resolves
        /// templates against the same input dictionary before the function is invoked.
        /// </summary>
        public async IAsyncEnumerable<KeyValuePair<string, Trinket>> ExecuteBAPI(SAPConnectorTaskConfiguration configuration, IDictionary<string, Trinket> input, ITreasurer treasurer, IPackingKit packingKit, string userName, string password)
        {
            Log($";NC00;Connector Start");
            // The parameters are rebuilt on every call, so the userName and password passed here,
            // or the configured runtime credentials, are used instead of any earlier set.
            this.CreateRfcConfigParameters(false, userName, password);
            
            // The destination manager returns a destination for this parameter set, so the runtime
            // credentials chosen just above are the ones used for this call and for the repository
            // lookup below.
            RfcDestination destination = RfcDestinationManager.GetDestination(this.rfcConfigParameters);
            {
                Log($";NC01;Creating function {configuration.BapiName}");

                RfcRepository repository = destination.Repository;
                IRfcFunction customFunction = repository.CreateFunction(configuration.BapiName);

                Log($";NC02;Processing import");

                // Import parameters
                await this.ImportParameterHandling(configuration.ImportParams, input, customFunction);

                // Structures
                await this.ImportStructuresHandling(configuration.ImportStructs, input, customFunction);

                // Input tables
                await this.ImportTablesHandling(configuration.InputTables, input, customFunction);

                // Invoke
                Log($";NC03;Executing BAPI {configuration.BapiName}");

                // BeginContext keeps one connection for the BAPI call and the commit, so the
                // commit applies to the work the BAPI just did. The finally block runs EndContext
                // when enumeration finishes, throws, or the enumerator is disposed early.
                RfcSessionManager.BeginContext(destination);
                try {
                    customFunction.Invoke(destination);

                    // Reversible tasks skip the commit. The others call BAPI_TRANSACTION_COMMIT
                    // with WAIT set to "X", which makes the commit wait until the update has
                    // finished before results are read.
                    if (!configuration.IsReversible) {
                        Log($";NC04;Committing data");
                        IRfcFunction lFuncCommit = repository.CreateFunction("BAPI_TRANSACTION_COMMIT");
                        lFuncCommit["WAIT"].SetValue("X");
                        lFuncCommit.Invoke(destination);
                    }

                    Log($";NC05;BAPI Executed");
                    Log($";NC06;Generate output to flow");

                    // A table with at most one column is read as a single export parameter named
                    // after the table and wrapped in a one-field record. Wider tables are read as
                    // an export structure whose fields are matched by position, so column j takes
                    // structure field j, and the column order must follow the structure's field
                    // order.
                    foreach (var dr in configuration.ExportStructures) {
                        if (dr.Columns.Count <= 1) {
                            var tempPar = customFunction[dr.TableName];
                            if (tempPar != null) {
                                var d = ParseParameter(tempPar);
                                Log("\t\tSingle column single value {0} {1} {2}", d, dr.Columns[0].ColumnName, dr.TableName);
                                yield return new KeyValuePair<string, Trinket>(dr.TableName,
                                    new RecordTrinket(new Dictionary<string, Trinket>() {
                                        { dr.Columns[0].ColumnName, d }
                                    }));
                                continue;
                            }
                        } else {
                            var structureValues = customFunction.GetStructure(dr.TableName);
                            if (structureValues != null) {
                                var structureValuesDictionary = new Dictionary<string, Trinket>();
                                for (int j = 0; j < dr.Columns.Count; j++) {
                                    structureValuesDictionary.Add(dr.Columns[j].ColumnName, ParseField(structureValues[j]));
                                }
                                this.Log("\t\tStructure {0} {1}", dr.Columns.Count, dr.TableName);
                                yield return new KeyValuePair<string, Trinket>(dr.TableName, new RecordTrinket(structureValuesDictionary));
                                continue;
                            }
                        }
                    }

                    foreach (var dr in configuration.OutputTables) {
                        this.Log("\t\tOutput table: {0}", dr.TableName);

                        IRfcTable resTable = customFunction.GetTable(dr.TableName);
                        if (resTable != null) {
                            // Copies every returned row into the configured DataTable. A DateTime
                            // column is filled only when the value's text parses; otherwise the
                            // cell stays unset. An int column is read with GetInt, and every other
                            // column is filled with the raw value.
                            for (int i = 0; i < resTable.RowCount; i++) {
                                resTable.CurrentIndex = i;

                                DataRow dataRow = dr.NewRow();
                                foreach (DataColumn column in dr.Columns) {
                                    if (column.DataType == typeof(DateTime)) {
                                        if (DateTime.TryParse(resTable.CurrentRow[column.ColumnName].GetValue().ToString(), out DateTime parseResult))
                                            dataRow[column.ColumnName] = parseResult;
                                    } else if (column.DataType == typeof(int)) {
                                        dataRow[column.ColumnName] = resTable.CurrentRow[column.ColumnName].GetInt();
                                    } else {
                                        dataRow[column.ColumnName] = resTable.CurrentRow[column.ColumnName].GetValue();
                                    }
                                }
                                dr.Rows.Add(dataRow);
                            }
                        }

                        // AcceptChanges marks the added rows as unchanged before the table is read
                        // through a DataReader into a table trinket.
                        dr.AcceptChanges();

                        IEnumerable<string> columnNames = dr.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
                        this.Log("\t\tOutput table {0} {1} ", dr.TableName, columnNames.Count());
                        // The reader is wrapped around the filled DataTable with the column names
                        // in table order; the treasurer and packing kit are handed to FromReader,
                        // which builds the stored table that the TableTrinket wraps.
                        using (DataTableTrinketReader reader = new DataTableTrinketReader(dr.CreateDataReader(), columnNames))
                        {
                            var treasure = await TreasureTableTrinketDataProvider.FromReader(reader, columnNames, treasurer, packingKit);
                            yield return new KeyValuePair<string, Trinket>(dr.TableName, new TableTrinket(treasure));
                        };
                    }
                } finally {
                    RfcSessionManager.EndContext(destination);
                }
            }
        }

        /// <summary>
        /// Synchronous entry point. Task.Run moves the async enumeration onto the thread pool
        /// before blocking on it, so a caller's synchronization context cannot deadlock the awaits
        /// inside. Every yielded pair becomes one field of the returned record.
        /// </summary>
        public Trinket ExecuteQuery(SAPConnectorTaskConfiguration configuration, Dictionary<string, Trinket> trinketDictionary, ITreasurer treasurer, IPackingKit packingKit, string userName, string password)
        {
            var resultList = Task.Run(async () => await this.ExecuteBAPI(configuration, trinketDictionary, treasurer, packingKit, userName, password).ToListAsync()).GetAwaiter().GetResult();
            return new RecordTrinket(resultList);
        }

        public void Log(string text, params object[] parameters)
        {
            // A null parameter array becomes an empty one, so the logger always receives an array.
            this.Logger?.Invoke(text, parameters ?? Array.Empty<object>());
        }

        /// <summary>
        /// Without an IteratorPath, one row is appended and each mapped field is filled from a
        /// template resolved against the whole flow input. With an IteratorPath, the path is
        /// resolved to a table variable and one row is appended for each source row. In that case
        /// the templates resolve only against that row's fields, so a source table of 3 rows gives
        /// 3 RFC rows. The resolved value must be a TableTrinket, or the cast throws.
        /// </summary>
        private async Task ImportTablesHandling(Dictionary<string, SAPConnectorTaskConfiguration.InputTable> inputTables, IDictionary<string, Trinket> input, IRfcFunction customFunction)
        {
            Log("\t- Import tables handling");

            foreach (var inputTable in inputTables.Keys) {
                IRfcTable table = customFunction.GetTable(inputTable);

                Trinket t;
                if (string.IsNullOrEmpty(inputTables[inputTable].IteratorPath)) {
                    var dictionary = new TrinketDictionary(input);
                    table.Append();
                    IRfcStructure row = table.CurrentRow;
                    foreach (string property in inputTables[inputTable].PropertyValues.Keys) {
                        IRfcField customRow = row[property];
                        {
                            // The template resolves to a trinket and is converted to its native
                            // type, so numbers and dates reach SetValue as typed values rather
                            // than text.
                            t = await new TemplateString(inputTables[inputTable].PropertyValues[property])
                                .ResolveToTrinket(dictionary);
                            customRow.SetValue(t.ToNativeType());
                        }
                    }
                } else {
                    t = await VariableUsage.Parse(inputTables[inputTable].IteratorPath, WorkflowVariable.VariableType.Table)
                        .ResolveTrinket(new TrinketDictionary(input));
                    TableTrinket trinket = (TableTrinket)t;
                    using (ITableTrinketReader reader = await trinket.GetReader()) {
                        while (await reader.Read()) {
                            table.Append();
                            IRfcStructure row = table.CurrentRow;
                            foreach (string property in inputTables[inputTable].PropertyValues.Keys) {
                                IRfcField customRow = row[property];
                                {
                                    var record = reader.ToRecordTrinket(trinket.FieldNames);
                                    t = await new TemplateString(inputTables[inputTable].PropertyValues[property])
                                        .ResolveToTrinket(record.ToTrinketDictionary());
                                    customRow.SetValue(t.ToNativeType());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each template is resolved to a string and passed to SetValue, which leaves any
        /// conversion to the parameter's own type to the connector. The keys are copied to a list
        /// before the loop starts.
        /// </summary>
        private async Task ImportParameterHandling(Dictionary<string, string> importParams, IDictionary<string, Trinket> input, IRfcFunction customFunction)
        {
            Log("\t- Import parameter handling");

            var dictionary = new TrinketDictionary(input);
            Log("\t\tImport parameters: {0}", string.Join(", ", importParams.Select(kvp => kvp.Key + "=" + kvp.Value).ToArray()));

            foreach (var cKey in importParams.Keys.ToList()) {
                var value = await new TemplateString(importParams[cKey])
                    .ResolveToString(dictionary);

                Log("\t\tSetting parameter: {0} = {1}", cKey, value);
                customFunction[cKey].SetValue(value);
            }
        }

        /// <summary>
        /// Runs in two passes. The first pass resolves every non-blank template and writes the
        /// resolved text back into the configuration's own dictionary, iterating over a copied list
        /// so the dictionary can be changed inside the loop. The second pass writes each
        /// structure's values by position, so entry order must follow the SAP structure's field
        /// order.
        /// </summary>
        private async Task ImportStructuresHandling(Dictionary<string, Dictionary<string, string>> importStructs, IDictionary<string, Trinket> input, IRfcFunction customFunction)
        {
            Log("\t- Import structures handling");

            // Replace values
            var dictionary = new TrinketDictionary(input);
            foreach (KeyValuePair<string, Dictionary<string, string>> keyValuePair in importStructs.ToList()) {
                Dictionary<string, string> structValue = keyValuePair.Value;
                foreach (KeyValuePair<string, string> structure in structValue.Where(s => !string.IsNullOrWhiteSpace(s.Value)).ToList()) {
                    structValue[structure.Key] = await new TemplateString(structure.Value)
                            .ResolveToString(dictionary);
                    this.Log("\t\t Imported structures handling: {0} {1}", structValue, structure);
                }
            }

            foreach (var prmKey in importStructs.Keys) {
                Log("\t- ImportStructs", prmKey);
                int index = 0;
                var structure = customFunction.GetStructure(prmKey);

                // Blank values are written only to CHAR, STRING and XSTRING fields; other field
                // types keep their defaults. The index still advances, so with entries A="" and
                // B="5", where field 0 is a date, field 0 is skipped and field 1 gets "5". Any
                // failure is rethrown with the structure and entry names attached.
                foreach (var valueKey in importStructs[prmKey].Keys) {
                    try {
                        if (string.IsNullOrWhiteSpace(importStructs[prmKey][valueKey])) {
                            var structValueType = structure[index].Metadata.DataType;
                            if (structValueType == RfcDataType.CHAR
                                || structValueType == RfcDataType.STRING
                                || structValueType == RfcDataType.XSTRING) {
                                structure[index].SetValue(importStructs[prmKey][valueKey]);
                            }
                        } else {
                            structure[index].SetValue(importStructs[prmKey][valueKey]);
                        }

                        index++;
                    } catch (Exception e) {
                        throw new AggregateException("Failed to set '" + prmKey + ", " + valueKey + "' in import structure\r\n" + e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Builds columns from the table's element metadata, using GetDataType for the column
        /// types, then copies every row. A null table gives null.
        /// </summary>
        private static DataTable TranslateToDataTable(IRfcTable source, string tableName, Action<string, object[]> logger = null)
        {
            if (source == null)
                return null;

            DataTable result = new DataTable(tableName);
            for (int i = 0; i < source.ElementCount; i++)
            {
                RfcElementMetadata metadata = source.GetElementMetadata(i);
                result.Columns.Add(metadata.Name, GetDataType(metadata.DataType));
            }

            foreach (IRfcStructure row in source)
            {
                DataRow resultRow = result.NewRow();
                for (int i = 0; i < source.ElementCount; i++)
                {
                    RfcElementMetadata metadata = source.GetElementMetadata(i);

                    switch (metadata.DataType)
                    {
                        // Rebuilds the connector's dashed date text without separators:
                        // "YYYY-MM-DD" becomes "YYYYMMDD". Text shorter than ten characters makes
                        // Substring throw.
                        case RfcDataType.DATE:
                            resultRow[metadata.Name] = row.GetString(metadata.Name).Substring(0, 4) +
                                row.GetString(metadata.Name).Substring(5, 2) + row.GetString(metadata.Name).Substring(8, 2);
                            break;
                        // BCD, integer and float fields keep their numeric types, matching the
                        // decimal, int and double columns from GetDataType; NUM, BYTE, INT1 and
                        // any other type are stored as strings in string columns.
                        case RfcDataType.BCD: resultRow[metadata.Name] = row.GetDecimal(metadata.Name); break;
                        case RfcDataType.CHAR: resultRow[metadata.Name] = row.GetString(metadata.Name); break;
                        case RfcDataType.STRING: resultRow[metadata.Name] = row.GetString(metadata.Name); break;
                        case RfcDataType.INT2: resultRow[metadata.Name] = row.GetInt(metadata.Name); break;
                        case RfcDataType.INT4: resultRow[metadata.Name] = row.GetInt(metadata.Name); break;
                        case RfcDataType.FLOAT: resultRow[metadata.Name] = row.GetDouble(metadata.Name); break;
                        case RfcDataType.NUM: resultRow[metadata.Name] = row.GetString(metadata.Name); break;
                        case RfcDataType.BYTE: resultRow[metadata.Name] = row.GetString(metadata.Name); break;
                        case RfcDataType.INT1: resultRow[metadata.Name] = row.GetString(metadata.Name); break;
                        default: resultRow[metadata.Name] = row.GetString(metadata.Name); break;
                    }
                }
                result.Rows.Add(resultRow);
            }

            return result;
        }

        /// <summary>
        /// The parameters are built only when none exist yet, with designTime true, so the design
        /// login is used. A set built earlier by ExecuteBAPI or TestCredentials is reused as it is.
        /// The first function module is used unless IsBasisLevel753Plus is exactly "No"; a null or
        /// any other value keeps the first.
        /// </summary>
        public DataTable GetHierarchy()
        {
            if (this.rfcConfigParameters == null)
                this.CreateRfcConfigParameters();

            RfcDestination destination = RfcDestinationManager.GetDestination(this.rfcConfigParameters);
            RfcRepository repository = destination.Repository;
            
            string functioncall = "/ELBERIX/APPLICATION_COMP";
            if(this.configuration.IsBasisLevel753Plus == "No") {
                functioncall = "ZNCFLOW_APPLICATION_COMPONENT";
            }
            var function = repository.CreateFunction(functioncall);
            function["COMP"].SetValue("*");
            function.Invoke(destination);

            return TranslateToDataTable(function.GetTable("COMPONENTS"), "COMPONENTS");
        }

        /// <summary>
        /// Calls BAPI_MONITOR_GETLIST without any import values and returns its BAPILIST table as a
        /// DataTable.
        /// </summary>
        public DataTable GetBAPIDetails()
        {
            if (this.rfcConfigParameters == null)
                this.CreateRfcConfigParameters();

            RfcDestination destination = RfcDestinationManager.GetDestination(this.rfcConfigParameters);
            RfcRepository repository = destination.Repository;
            IRfcFunction function = repository.CreateFunction("BAPI_MONITOR_GETLIST");
            function.Invoke(destination);

            return TranslateToDataTable(function.GetTable("BAPILIST"), "BAPILIST");
        }

        /// <summary>
        /// RFC_GET_FUNCTION_INTERFACE describes the interface of the function named in paramName;
        /// its PARAMS table lists that function's parameters.
        /// </summary>
        public DataTable GetBAPIParams(string paramName)
        {
            if (this.rfcConfigParameters == null)
                this.CreateRfcConfigParameters();

            RfcDestination destination = RfcDestinationManager.GetDestination(this.rfcConfigParameters);
            RfcRepository repository = destination.Repository;
            IRfcFunction function = repository.CreateFunction("RFC_GET_FUNCTION_INTERFACE");
            function["FUNCNAME"].SetValue(paramName);
            function.Invoke(destination);

            return TranslateToDataTable(function.GetTable("PARAMS"), "PARAMS");
        }
        
        /// <summary>
        /// Uses the same basis-level rule as GetHierarchy to pick between two field-info function
        /// modules, passes the table name as TABNAME and returns the DFIES_TAB rows.
        /// </summary>
        public DataTable GetTableStructure(string tableName)
        {
            if (this.rfcConfigParameters == null)
                this.CreateRfcConfigParameters();

            RfcDestination destination = RfcDestinationManager.GetDestination(this.rfcConfigParameters);
            RfcRepository repository = destination.Repository;

            string functioncall = "/ELBERIX/DDIF_FIELDINFO_GET";
            if(this.configuration.IsBasisLevel753Plus == "No") {
                functioncall = "ZNCFLOW_DDIF_FIELDINFO_GET";
            }
            var function = repository.CreateFunction(functioncall);
            function["TABNAME"].SetValue(tableName);
            function.Invoke(destination);

            return TranslateToDataTable(function.GetTable("DFIES_TAB"), "DFIES_TAB");
        }

        /// <summary>
        /// Rebuilds the parameters with the given credentials and pings the destination. Any
        /// failure, including configuration or network errors, surfaces as
        /// AuthenticationFailedException without the original exception. On success, those
        /// credentials remain in rfcConfigParameters for later design-time calls.
        /// </summary>
        public void TestCredentials(string userName, string password)
        {
            try {
                this.CreateRfcConfigParameters(false, userName, password);
                RfcDestinationManager.GetDestination(this.rfcConfigParameters).Ping();
            } catch {
                throw new AuthenticationFailedException();
            }
        }

        public void Disconnect()
        {
        }

        /// <summary>
        /// DATE maps to string because TranslateToDataTable stores dates as compact text; any type
        /// not listed, such as NUM or BYTE, also maps to string.
        /// </summary>
        private static Type GetDataType(RfcDataType rfcDataType)
        {
            switch (rfcDataType)
            {
                case RfcDataType.DATE: return typeof(string);
                case RfcDataType.CHAR: return typeof(string);
                case RfcDataType.STRING: return typeof(string);
                case RfcDataType.BCD: return typeof(decimal);
                case RfcDataType.INT2: return typeof(int);
                case RfcDataType.INT4: return typeof(int);
                case RfcDataType.FLOAT: return typeof(double);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// Converts one field to a trinket. DATE and TIME values are parsed from their text, and
        /// text that does not parse gives an empty string trinket. FLOAT text is parsed as decimal
        /// with exponents allowed, so "1.5E+3" becomes 1500, and a value outside the decimal range
        /// throws. A STRUCTURE field yields only its first field, converted recursively. INT2,
        /// INT1, BCD and other types fall to the default text form.
        /// </summary>
        private static Trinket ParseField(IRfcField field)
        {
            switch (field.Metadata.DataType)
            {
                case RfcDataType.DATE:
                case RfcDataType.TIME:
                    {
                        return DateTime.TryParse(field.GetValue().ToString(), out DateTime parseResult) ? new DateTimeTrinket(parseResult) : StringTrinket.Create(""); 
                    }
                case RfcDataType.NUM:
                case RfcDataType.BYTE:
                    // NUM and BYTE are read as text, so long values and leading zeros are kept.
                    return StringTrinket.Create(field.GetString());
                case RfcDataType.INT4: return NumericTrinket.Create(field.GetInt());
                case RfcDataType.FLOAT:
                    {
                        return NumericTrinket.Create(decimal.Parse(field.GetValue().ToString(), NumberStyles.Float));
                    }
                case RfcDataType.STRUCTURE:
                    {
                        return SAPApiSource.ParseField(field.GetStructure()[0]);
                    }
                default: return StringTrinket.Create(field.GetValue().ToString());
            }
        }

        /// <summary>
        /// Same type mapping as ParseField, applied to an export parameter. For a STRUCTURE
        /// parameter, only the first field is converted, through ParseField.
        /// </summary>
        private static Trinket ParseParameter(IRfcParameter parameter)
        {
            switch (parameter.Metadata.DataType)
            {
                case RfcDataType.DATE:
                case RfcDataType.TIME:
                    {
                        return DateTime.TryParse(parameter.GetValue().ToString(), out DateTime parseResult) ? new DateTimeTrinket(parseResult) : StringTrinket.Create("");
                    }
                case RfcDataType.NUM:
                case RfcDataType.BYTE:
                    return StringTrinket.Create(parameter.GetString());
                case RfcDataType.INT4: return NumericTrinket.Create(parameter.GetInt());
                case RfcDataType.FLOAT:
                    {
                        return NumericTrinket.Create(decimal.Parse(parameter.GetValue().ToString(), NumberStyles.Float));
                    }
                case RfcDataType.STRUCTURE:
                    {
                        return SAPApiSource.ParseField(parameter.GetStructure()[0]);
                    }
                default: return StringTrinket.Create(parameter.GetValue().ToString());
            }
        }
    }
}
