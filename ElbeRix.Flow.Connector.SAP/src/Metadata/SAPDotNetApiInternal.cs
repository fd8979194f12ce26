/*
 * Builds a tree of BAPI groups and their operations, and reads the parameter list of one BAPI or
 * the field list of one table. Each data table comes either from a file cache in the source's
 * private storage or from the source returned by the derived class's GetApiSource. GetRootNodes
 * and GetParameters run their work on a new STA thread when the source requires it, rethrow any
 * exception from that thread with its stack kept, then disconnect the source. BuildBapiList loads
 * the details and hierarchy tables, grows a group tree from the parent links, then attaches
 * operations to the groups and drops groups that end up with none below them. Every fetch from the
 * source is written back to the cache, so a later call without NonCachedDataRequired can read it
 * from storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Threading;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.SAP.Metadata;
using SAP.Middleware.Connector;
using OperationDescription = ElbeRix.Flow.ApiConnector.Contracts.OperationDescription;

namespace ElbeRix.Flow.Connector.SAP.Metadata
{
    public abstract class BAPIMetadataServiceBase : IApiConnectorMetadataService
    {
        /// <summary>
        /// Cache file names in private storage for the details and hierarchy tables; per-BAPI
        /// parameter tables use the BAPI name plus .xml, and table structures use table_ plus the
        /// table name plus .xml.
        /// </summary>
        private const string BapiDetailsCache = "bapiDetails.xml";
        private const string BapiHierarchyCache = "bapiHierarchy.xml";
        
        /// <summary>
        /// GetRootNodes and GetParameters each call this once per request and call Disconnect on
        /// the result after their work has returned.
        /// </summary>
        internal abstract ISAPApiSource GetApiSource(GetMetadataRequest request);

        #region IApiConnectorMetadataService implementation
        /// <summary>
        /// Returns the children of the root built by BuildBapiList rather than the root itself, so
        /// the caller sees the top-level groups with their nested subgroups and operations.
        /// AnyDataCached is true when either the details table or the hierarchy table came from the
        /// cache.
        /// </summary>
        public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
        {
            var api = GetApiSource(request);
            var anyDataLoadedFromCache = false;
            BapiGroupNode results = new BapiGroupNode("BAPIs", "BAPIs");
            // The work runs on a new STA thread and Join blocks until it ends, so the results and
            // the flag written inside the lambda are complete when Join returns.
            if (api.MustRunOnSingleThreadedApartmentThread)
            {
                Exception threadException = null;
                // The exception is caught inside the thread and stored, because an exception left
                // unhandled there would not reach this caller.
                var thread = new Thread(() => { try { results = BuildBapiList(api, request.NonCachedDataRequired, api.Storage, out anyDataLoadedFromCache); } catch (Exception e) { threadException = e; } });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
                // ExceptionDispatchInfo rethrows the stored exception with its original stack
                // trace instead of wrapping it in a new exception.
                if (threadException != null) ExceptionDispatchInfo.Capture(threadException).Throw();
            }
            else
            {
                results = BuildBapiList(api, request.NonCachedDataRequired, api.Storage, out anyDataLoadedFromCache);
            }
            api.Disconnect();

            return new GetRootNodesResponse()
            {
                AnyDataCached = anyDataLoadedFromCache,
                ApiTreeNodes = results.ChildNodes
            };
        }

        /// <summary>
        /// Returns an empty list for every request; the nested groups are already part of the
        /// GetRootNodes result.
        /// </summary>
        public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
        {
            return new GetChildNodesResponse
            {
                ApiTreeNodes = new List<ApiTreeNode>()
            };
        }

        /// <summary>
        /// Returns an empty list for every request; operations are attached to each group's
        /// Operations list while GetRootNodes builds the tree.
        /// </summary>
        public GetOperationsResponse GetOperations(GetOperationsRequest request)
        {
            return new GetOperationsResponse
            {
                Operations = new List<OperationDescription>()
            };
        }

        /// <summary>
        /// Picks the lookup from the runtime type of request.Operation. A BapiMethodDescription
        /// reads that BAPI's parameter rows, a SAPTableDescription reads the table's field rows,
        /// and any other type gives an empty list. The STA branch and the direct branch perform the
        /// same mapping, so a change to one must be made to the other as well.
        /// </summary>
        public GetParametersResponse GetParameters(GetParametersRequest request)
        {
            var api = GetApiSource(request);
            var anyDataLoadedFromCache = false;
            var retList = new List<MethodParameterDescription>();
            if (api.MustRunOnSingleThreadedApartmentThread)
            {
                Exception threadException = null;
                Action readParameters = () =>
                {
                    if (request.Operation is BapiMethodDescription)
                    {
                        // The BAPI is looked up by DisplayName, which UpdateTreeNodeInformation
                        // set to the ABAP name or, when that is empty, the object name.
                        foreach (DataRow row in GetBapiParams(request.Operation.DisplayName, api, request.NonCachedDataRequired, api.Storage, out anyDataLoadedFromCache).Rows)
                        {
                            switch (row["PARAMCLASS"].ToString())
                            {
                                case "I":
                                    retList.Add(new ImportParams(row["PARAMETER"].ToString(), row["PARAMETER"].ToString(), ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Text, null, false)
                                    {
                                        Params = row["PARAMETER"].ToString(),
                                        Tabname = row["TABNAME"].ToString(),
                                        Fieldname = row["FIELDNAME"].ToString(),
                                        DataType = row["EXID"].ToString()
                                    });
                                    break;
                                case "E":
                                    retList.Add(new ExportParams(row["PARAMETER"].ToString(), row["PARAMETER"].ToString(), ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Text, null, false)
                                    {
                                        Params = row["PARAMETER"].ToString(),
                                        Tabname = row["TABNAME"].ToString(),
                                        Fieldname = row["FIELDNAME"].ToString(),
                                        DataType = row["EXID"].ToString()
                                    });
                                    break;
                                case "T":
                                    // Table parameters carry only the structure name from TABNAME,
                                    // with no field name or data type.
                                    retList.Add(new TableParams(row["PARAMETER"].ToString(), row["PARAMETER"].ToString(), ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Text, null, false)
                                    {
                                        Params = row["PARAMETER"].ToString(),
                                        Tabname = row["TABNAME"].ToString()
                                    });
                                    break;
                            }
                        }
                    }
                    else if (request.Operation is SAPTableDescription tableOperation)
                    {
                        // Keeps every row when Fields is null or empty, otherwise only rows whose
                        // FIELDNAME is listed; for example, Fields [A, B] over rows A and C keeps
                        // only A. Each kept row becomes a typed property from its DATATYPE, using
                        // SCRTEXT_M as its description.
                        retList.AddRange(GetTableStructure(request.Operation.Identifier, api, request.NonCachedDataRequired, api.Storage, out anyDataLoadedFromCache).Rows.Cast<DataRow>().Where(dr => tableOperation.Fields == null || !tableOperation.Fields.Any() || tableOperation.Fields.Contains(dr["FIELDNAME"].ToString())).Select(dr => GetSapProperty(dr["FIELDNAME"].ToString(), dr["SCRTEXT_M"].ToString(), dr["DATATYPE"].ToString())));
                    }
                };
                // Same catch-and-store pattern as in GetRootNodes, so the exception is rethrown on
                // the calling thread after Join.
                var thread = new Thread(() => { try { readParameters(); } catch (Exception e) { threadException = e; } });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
                if (threadException != null) ExceptionDispatchInfo.Capture(threadException).Throw();
            }
            else
            {
                // Same mapping as the STA branch above, run directly on the calling thread.
                if (request.Operation is BapiMethodDescription)
                {
                      foreach (DataRow row in GetBapiParams(request.Operation.DisplayName, api, request.NonCachedDataRequired, api.Storage, out anyDataLoadedFromCache).Rows)
                    {
                        switch (row["PARAMCLASS"].ToString())
                        {
                            case "I":
                                retList.Add(new ImportParams(row["PARAMETER"].ToString(), row["PARAMETER"].ToString(), ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Text, null, false)
                                {
                                    Params = row["PARAMETER"].ToString(),
                                    Tabname = row["TABNAME"].ToString(),
                                    Fieldname = row["FIELDNAME"].ToString(),
                                    DataType = row["EXID"].ToString()
                                });
                                break;
                            case "E":
                                retList.Add(new ExportParams(row["PARAMETER"].ToString(), row["PARAMETER"].ToString(), ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Text, null, false)
                                {
                                    Params = row["PARAMETER"].ToString(),
                                    Tabname = row["TABNAME"].ToString(),
                                    Fieldname = row["FIELDNAME"].ToString(),
                                    DataType = row["EXID"].ToString()
                                });
                                break;
                            case "T":
                                retList.Add(new TableParams(row["PARAMETER"].ToString(), row["PARAMETER"].ToString(), ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Text, null, false)
                                {
                                    Params = row["PARAMETER"].ToString(),
                                    Tabname = row["TABNAME"].ToString()
                                });
                                break;
                        }
                    }
                }
                else if (request.Operation is SAPTableDescription tableOperation)
                {
                    retList.AddRange(GetTableStructure(request.Operation.Identifier, api, request.NonCachedDataRequired, api.Storage, out anyDataLoadedFromCache).Rows.Cast<DataRow>().Where(dr => tableOperation.Fields == null || !tableOperation.Fields.Any() || tableOperation.Fields.Contains(dr["FIELDNAME"].ToString())).Select(dr => GetSapProperty(dr["FIELDNAME"].ToString(), dr["SCRTEXT_M"].ToString(), dr["DATATYPE"].ToString())));
                }
            }
            // Runs only after the parameters have been read.
            api.Disconnect();

            return new GetParametersResponse()
            {
                AnyDataCached = anyDataLoadedFromCache,
                Parameters = retList
            };
        }

        /// <summary>
        /// Yields no extra contract types.
        /// </summary>
        public IEnumerable<Type> ContractTypes
        {
            get
            {
                yield break;
            }
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Maps a dictionary data type code to a property class: DATS, TIMS and D give a date-time
        /// property, INT4 gives an integer property, and any other code, including null, gives a
        /// string property. Each property starts with an empty Value.
        /// </summary>
        private static SapProperty GetSapProperty(string paramName, string description, string dataType)
        {
            switch (dataType)
            {
                case "DATS":
                case "TIMS":
                case "D":
                    return new DateTimeSapProperty(paramName, paramName, description, "");
                case "INT4":
                    return new Int32SapProperty(paramName, paramName, description, "");
                default:
                    return new StringSapProperty(paramName, paramName, description, "");
            }
        }

        /// <summary>
        /// The out flag is true if either table came from the cache, and it is reset to false
        /// before a failure is rethrown. The progress value passed to the log rises 25, 50, 75, 90
        /// across the stages.
        /// </summary>
        private BapiGroupNode BuildBapiList(ISAPApiSource connection, bool ignoreCache, IFlowConnectorPrivateStorage storage, out bool anyDataLoadedFromCache)
        {
            try
            {
                var percentComplete = 0;
                anyDataLoadedFromCache = false;
                percentComplete += 25;
                AddLog(System.Diagnostics.SourceLevels.Verbose, "Querying BAPIs...", percentComplete);
                var dtBAPIDetails = GetBapiDetails(connection, ignoreCache, storage, out var loadedFromCache);
                anyDataLoadedFromCache = anyDataLoadedFromCache || loadedFromCache;
                percentComplete += 25;
                AddLog(System.Diagnostics.SourceLevels.Verbose, "Querying hierarchy...", percentComplete);
                var dtBAPIComponents = GetBapiHierarchy(connection, ignoreCache, storage, out loadedFromCache);
                anyDataLoadedFromCache = anyDataLoadedFromCache || loadedFromCache;
                percentComplete += 25;
                AddLog(System.Diagnostics.SourceLevels.Verbose, "Generating structure...", percentComplete);
                // Rows are sorted by NAME followed by COMP. Each row's SUPERIOR becomes the node's
                // Parent, and a DBNull SUPERIOR turns into an empty string through ToString.
                var hierarchy = dtBAPIComponents.Rows.Cast<DataRow>().OrderBy(r => r["NAME"].ToString() + r["COMP"].ToString()).Select(
                    r => new HierarchyNode(r["COMP"].ToString(), r["NAME"].ToString(), r["SUPERIOR"].ToString())).ToList();
                // The root's Identifier is empty, so hierarchy rows with an empty SUPERIOR become
                // top-level groups. Its DisplayName is not empty, so UpdateTreeNodeInformation
                // attaches no operations to the root.
                var treeRoot = new BapiGroupNode("", "Parent") { ChildNodes = new List<ApiTreeNode>(), Operations = new List<OperationDescription>() };
                GenerateTreeStructureHierarchy(treeRoot, hierarchy);
                percentComplete += 15;
                AddLog(System.Diagnostics.SourceLevels.Verbose, "Updating information...", percentComplete);
                // Sorting by ABAPNAME makes each group's operations appear in that order, because
                // the Where in UpdateTreeNodeInformation keeps this order.
                var details = dtBAPIDetails.Rows.Cast<DataRow>().OrderBy(r => r["ABAPNAME"].ToString()).Select(
                    r => new BapiDetailNode(r)).ToList();
                UpdateTreeNodeInformation(treeRoot, details);
                return treeRoot;
            }
            catch (Exception e)
            {
                AddLog(System.Diagnostics.SourceLevels.Error, "Failure, " + e.Message);
                anyDataLoadedFromCache = false;
                throw;
            }
        }

        /// <summary>
        /// Reads the cached file unless ignoreCache is set. A missing or unreadable cache falls
        /// through to the source, whose table is written back to the cache for the next call, and
        /// the out flag reports which path supplied the data.
        /// </summary>
        private static DataTable GetBapiDetails(ISAPApiSource connection, bool ignoreCache, IFlowConnectorPrivateStorage storage, out bool dataLoadedFromCache)
        {
            if (!ignoreCache)
            {
                var loadedFromCache = LoadFromCacheIfExists("BAPILIST", BapiDetailsCache, storage);
                if (loadedFromCache != null)
                {
                    dataLoadedFromCache = true;
                    return loadedFromCache;
                }
            }
            var table = connection.GetBAPIDetails();
            SaveToCache(table, BapiDetailsCache, storage);
            dataLoadedFromCache = false;
            return table;
        }

        /// <summary>
        /// Same cache-or-source pattern as GetBapiDetails, applied to the component hierarchy.
        /// </summary>
        private static DataTable GetBapiHierarchy(ISAPApiSource connection, bool ignoreCache, IFlowConnectorPrivateStorage storage, out bool dataLoadedFromCache)
        {
            if (!ignoreCache)
            {
                var loadedFromCache = LoadFromCacheIfExists("COMPONENTS", BapiHierarchyCache, storage);
                if (loadedFromCache != null)
                {
                    dataLoadedFromCache = true;
                    return loadedFromCache;
                }
            }
            var table = connection.GetHierarchy();
            SaveToCache(table, BapiHierarchyCache, storage);
            dataLoadedFromCache = false;
            return table;
        }

        /// <summary>
        /// Same cache-or-source pattern, keyed by the BAPI name: the cache file is that name plus
        /// .xml, matching LoadBapiParamsFromCacheIfExists.
        /// </summary>
        private static DataTable GetBapiParams(string paramName, ISAPApiSource connection, bool ignoreCache, IFlowConnectorPrivateStorage storage, out bool dataLoadedFromCache)
        {
            if (!ignoreCache)
            {
                var loadedFromCache = LoadBapiParamsFromCacheIfExists(paramName, storage);
                if (loadedFromCache != null)
                {
                    dataLoadedFromCache = true;
                    return loadedFromCache;
                }
            }
            var table = connection.GetBAPIParams(paramName);
            SaveToCache(table, paramName + ".xml", storage);
            dataLoadedFromCache = false;
            return table;
        }

        /// <summary>
        /// Same cache-or-source pattern for one table's field list, stored as table_ plus the table
        /// name plus .xml, matching LoadTableStructureFromCacheIfExists.
        /// </summary>
        private static DataTable GetTableStructure(string tableName, ISAPApiSource connection, bool ignoreCache, IFlowConnectorPrivateStorage storage, out bool dataLoadedFromCache)
        {
            if (!ignoreCache)
            {
                var loadedFromCache = LoadTableStructureFromCacheIfExists(tableName, storage);
                if (loadedFromCache != null)
                {
                    dataLoadedFromCache = true;
                    return loadedFromCache;
                }
            }
            var table = connection.GetTableStructure(tableName);
            SaveToCache(table, "table_" + tableName + ".xml", storage);
            dataLoadedFromCache = false;
            return table;
        }

        /// <summary>
        /// The table is written together with its schema, so ReadXml can rebuild the columns on
        /// load. A failed write only means that a later read misses the file or fails on it and
        /// goes back to the source.
        /// </summary>
        private static void SaveToCache(DataTable table, string fileName, IFlowConnectorPrivateStorage storage)
        {
            try
            {
                using var stream = storage.OpenWrite(fileName);
                table.WriteXml(stream, XmlWriteMode.WriteSchema);
            }
            catch
            {
                // Ignore any error here.
            }
        }

        /// <summary>
        /// Returns null when the file is absent or cannot be read; callers treat null as a cache
        /// miss.
        /// </summary>
        private static DataTable LoadFromCacheIfExists(string tableName, string fileName, IFlowConnectorPrivateStorage storage)
        {
            try
            {
                if (storage.Exists(fileName))
                {
                    var table = new DataTable(tableName);
                    using var stream = storage.OpenRead(fileName);
                    table.ReadXml(stream);
                    return table;
                }
            }
            catch
            {
                // Ignore any error here and load from the source instead.
            }
            return null;
        }

        /// <summary>
        /// Same as LoadFromCacheIfExists, with the file named after the BAPI and the table named
        /// PARAMS.
        /// </summary>
        private static DataTable LoadBapiParamsFromCacheIfExists(string paramName, IFlowConnectorPrivateStorage storage)
        {
            try
            {
                if (storage.Exists(paramName + ".xml"))
                {
                    var table = new DataTable("PARAMS");
                    using var stream = storage.OpenRead(paramName + ".xml");
                    table.ReadXml(stream);
                    return table;
                }
            }
            catch
            {
                // Ignore any error here and load from the source instead.
            }
            return null;
        }

        /// <summary>
        /// Same as LoadFromCacheIfExists, with the file named table_ plus the table name and the
        /// table named DFIES_TAB.
        /// </summary>
        private static DataTable LoadTableStructureFromCacheIfExists(string tableName, IFlowConnectorPrivateStorage storage)
        {
            try
            {
                var fileName = "table_" + tableName + ".xml";
                if (storage.Exists(fileName))
                {
                    var table = new DataTable("DFIES_TAB");
                    using var stream = storage.OpenRead(fileName);
                    table.ReadXml(stream);
                    return table;
                }
            }
            catch
            {
                // Ignore any error here and load from the source instead.
            }
            return null;
        }

        /// <summary>
        /// Returns whether this subtree received any operation. An unprocessed group (empty
        /// DisplayName) takes its name from the hierarchy row and gets one operation per detail
        /// whose Component equals its Identifier. Children whose result is false are then removed.
        /// Example: group A holds group B, and one detail names B; B returns true, so A keeps B and
        /// returns true. A group C with no matching details and no children returns false and is
        /// removed.
        /// </summary>
        private static bool UpdateTreeNodeInformation(BapiGroupNode node, List<BapiDetailNode> details)
        {
            var operationsAdded = false;
            var hierarchyNode = node.HierarchyNode;
            // A non-root group whose HierarchyNode was already cleared has been processed before,
            // so it is reported as having operations and is kept.
            if (!string.IsNullOrEmpty(node.Identifier) && hierarchyNode == null)
            {
                return true;
            }
            if (string.IsNullOrEmpty(node.DisplayName))
            {
                node.DisplayName = hierarchyNode != null ? hierarchyNode.Name : node.Identifier;
                node.ToolTipText = hierarchyNode?.Component;
                foreach (var detail in details.Where(r => r.Component == node.Identifier))
                {
                    // Identifier and display name both prefer AbapName. The identifier falls back
                    // to ObjectName when AbapName is null, empty or whitespace; the display name
                    // falls back only when it is null or empty. hasSideEffects is false.
                    node.Operations.Add(new BapiMethodDescription(string.IsNullOrWhiteSpace(detail.AbapName) ? detail.ObjectName : detail.AbapName, !string.IsNullOrEmpty(detail.AbapName) ? detail.AbapName : detail.ObjectName, false) { Details = detail, Description = detail.BapiText });
                    operationsAdded = true;
                }
                // Clearing the link marks this group as processed for later calls.
                node.HierarchyNode = null;
            }
            // Reverse buffers the children before the loop starts, so removing a child inside the
            // loop does not disturb the enumeration.
            foreach (var child in node.ChildNodes.OfType<BapiGroupNode>().Reverse())
            {
                var childResult = UpdateTreeNodeInformation(child, details);
                if (!childResult && node.ChildNodes.Contains(child))
                {
                    node.ChildNodes.Remove(child);
                }
                operationsAdded |= childResult;
            }
            return operationsAdded;
        }

        /// <summary>
        /// Depth-first: each hierarchy row whose Parent equals this node's Identifier and whose
        /// Component is not empty becomes a child group, in Name plus Component order, and is then
        /// expanded the same way. Example: rows (X, parent empty) and (Y, parent X) give root, X,
        /// Y. A component already among this node's children is skipped, so repeated rows under one
        /// parent give a single group.
        /// </summary>
        private static void GenerateTreeStructureHierarchy(BapiGroupNode node, List<HierarchyNode> hierarchy)
        {
            foreach (var descendant in hierarchy.Where(r => r.Parent == node.Identifier && !string.IsNullOrEmpty(r.Component)).OrderBy(r => r.OrderBy))
            {
                var childName = descendant.Component;
                if (!node.ChildNodes.Any(treeNode => treeNode.Identifier == childName))
                {
                    // DisplayName starts empty; UpdateTreeNodeInformation reads that as a group it
                    // has not processed yet.
                    var child = new BapiGroupNode(descendant.Component, string.Empty) { HierarchyNode = descendant, ChildNodes = new List<ApiTreeNode>(), Operations = new List<OperationDescription>() };
                    node.ChildNodes.Add(child);
                    GenerateTreeStructureHierarchy(child, hierarchy);
                }
            }
        }

        private void AddLog(System.Diagnostics.SourceLevels level, string message, int percentComplete = 0)
        {
        }
        #endregion
    }

    /// <summary>
    /// Operation for one BAPI. Details keeps the detail node it was built from; it has no
    /// DataMember attribute, so data contract serialization leaves it out.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class BapiMethodDescription : OperationDescription
    {
        public BapiMethodDescription(string identifier, string displayName, bool hasSideEffects) : base(identifier, displayName, hasSideEffects)
        {
        }

        public BapiDetailNode Details { get; set; }
    }

    /// <summary>
    /// Operation for one table, identified by the table name. Fields limits which fields
    /// GetParameters returns, and a null or empty list means all fields.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class SAPTableDescription : OperationDescription
    {
        public SAPTableDescription(string tableName) : base(tableName, tableName, false)
        {
        }

        [DataMember]
        public IList<string> Fields { get; set; }

        /// <summary>
        /// For a table T1 this gives SAPTable.T1.
        /// </summary>
        public override string GetGlobalIdentifier()
        {
            return "SAPTable." + TableName;
        }

        public string TableName => Identifier;
    }

    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public abstract class SapProperty : MethodParameterDescription
    {
        /// <summary>
        /// The base receives VariableType.Simple and an empty child list.
        /// </summary>
        protected SapProperty(string entityName, string name, string description, string value) : base(entityName, name, ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Simple, new MethodParameterDescription[0])
        {
            EntityName = entityName;
            // With a description, the name shows the description followed by the raw name in
            // brackets; for example, Amount and AMT give Amount [AMT]. Without a description, it
            // is the raw name alone.
            Name = string.IsNullOrEmpty(description) ? name : (description + " [" + name + "]");
            Description = description;
            Value = value;
        }

        [DataMember]
        public string Description { get; private set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string EntityName { get; set; }

        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// Returns Value, which GetSapProperty sets to an empty string.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>
    /// The subclasses add no members; the class chosen in GetSapProperty records the field's type.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class Int32SapProperty : SapProperty
    {
        public Int32SapProperty(string entityName, string name, string description, string value) : base(entityName, name, description, value)
        {
        }
    }
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class StringSapProperty : SapProperty
    {
        public StringSapProperty(string entityName, string name, string description, string value) : base(entityName, name, description, value)
        {
        }
    }

    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class DateTimeSapProperty : SapProperty
    {
        public DateTimeSapProperty(string entityName, string name, string description, string value) : base(entityName, name, description, value)
        {
        }
    }

    /// <summary>
    /// Built from a row with PARAMCLASS I; Params, Tabname, Fieldname and DataType hold PARAMETER,
    /// TABNAME, FIELDNAME and EXID.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class ImportParams : BapiParams
    {
        public ImportParams(string identifier, string displayName, ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType variableType, IList<MethodParameterDescription> complexContents, bool isMandatory) : base(identifier, displayName, variableType, complexContents, isMandatory)
        {
        }

        [DataMember]
        public string Params { get; set; }

        [DataMember]
        public string Tabname { get; set; }

        [DataMember]
        public string Fieldname { get; set; }

        [DataMember]
        public string DataType { get; set; }
    }

    /// <summary>
    /// Built from a row with PARAMCLASS E, with the same four fields as ImportParams.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class ExportParams : BapiParams
    {
        public ExportParams(string identifier, string displayName, ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType variableType, IList<MethodParameterDescription> complexContents, bool isMandatory) : base(identifier, displayName, variableType, complexContents, isMandatory)
        {
        }

        [DataMember]
        public string Params { get; set; }

        [DataMember]
        public string Tabname { get; set; }

        [DataMember]
        public string Fieldname { get; set; }

        [DataMember]
        public string DataType { get; set; }
        /// <summary>
        /// Constant false, and not a DataMember.
        /// </summary>
        public bool IsOutputTable => false;
    }

    /// <summary>
    /// Built from a row with PARAMCLASS T; it keeps only the parameter name and the structure name.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class TableParams : BapiParams
    {
        public TableParams(string identifier, string displayName, ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType variableType, IList<MethodParameterDescription> complexContents, bool isMandatory) : base(identifier, displayName, variableType, complexContents, isMandatory)
        {
        }

        [DataMember]
        public string Params { get; set; }

        [DataMember]
        public string Tabname { get; set; }

        public bool IsOutputTable => false;
    }

    /// <summary>
    /// Common base for the three parameter kinds; it adds nothing to InputParameterDescription.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class BapiParams : InputParameterDescription
    {
        public BapiParams(string identifier, string displayName, ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType variableType, IList<MethodParameterDescription> complexContents, bool isMandatory) : base(identifier, displayName, variableType, complexContents, isMandatory)
        {
        }
    }

    /// <summary>
    /// Group in the BAPI tree. HierarchyNode is internal and not a DataMember, so it serves only as
    /// a link while the tree is built and is cleared after use. ToolTipText receives the component
    /// id.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class BapiGroupNode : ApiTreeNode
    {
        public BapiGroupNode(string identifier, string displayName) : base(identifier, displayName)
        {
        }

        internal HierarchyNode HierarchyNode
        {
            get; set;
        }

        [DataMember]
        public string ToolTipText
        {
            get; set;
        }
    }

    /// <summary>
    /// One hierarchy row holding the component id, its display name and the parent component id.
    /// OrderBy is the name followed by the component, for example Sales and S1 give SalesS1, which
    /// is the same key used to sort the rows in BuildBapiList.
    /// </summary>
    public class HierarchyNode
    {
        public HierarchyNode(string component, string name, string parent)
        {
            Component = component;
            Name = name;
            Parent = parent;
            OrderBy = name + component;
        }

        public string Component
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Parent
        {
            get;
            private set;
        }

        public string OrderBy
        {
            get;
            private set;
        }
    }
}
