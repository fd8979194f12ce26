/*
 * Serves data-source workflows to the portal: it reads their published schemas to describe inputs
 * and outputs, lists them for a tree view, and runs them to return table data or a binary stream.
 * Table requests branch on the workflow's predefined input kind: plain data-source workflows go
 * through a two-level cache (shared per workflow and output, or per sitting), then paging and
 * filtering are applied in memory. Other workflows run on every request and must report TotalCount
 * themselves. Every run goes through ExecuteWorkflowAsync, whose observable treasurer must be
 * cleaned up by whichever caller consumes the output.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CacheManager.Core;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Connector.TableOperations;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services.Models;
using ElbeRix.Flow.Server.Services.Portal.Interfaces;
using ElbeRix.Flow.Server.SharedServices;
using RecordTrinket = ElbeRix.Flow.Engine.Runtime.Data.RecordTrinket;
using SharedTable = ElbeRix.Flow.Communication.DC.Engine.SharedTable;
using TableTrinket = ElbeRix.Flow.Engine.Runtime.Data.TableTrinket;

namespace ElbeRix.Flow.Server.Services.Portal
{
    /// <summary>
    /// Describes, lists and runs data-source workflows for the portal, caching plain data-source
    /// results.
    /// </summary>
    public class PortalDataSourceService : IPortalDataSourceService
    {
        /// <summary>
        /// One lazily created gate per shared cache key; being static, it spans every instance, and
        /// entries are never removed.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Lazy<SemaphoreSlim>> CacheSemaphores = new ConcurrentDictionary<string, Lazy<SemaphoreSlim>>();

        private readonly NoneStatics _noneStatics;
        private readonly ISessionService _sessionService;
        private readonly IWorkflowRunnerService _workflowRunnerService;
        private readonly IWorkflowService _workflowService;
        /// <summary>
        /// Shared cache keyed by workflow identifier plus output variable name, used when no input
        /// rows are sent and individual caching is off.
        /// </summary>
        private readonly ICacheManager<TableTrinket> _dataSourceWorkflowCache;
        /// <summary>
        /// Per-sitting cache keyed by workflow identifier, sitting key and output variable name.
        /// </summary>
        private readonly ICacheManager<TableTrinket> _dataSourceWorkflowUserCache;
        private readonly IFlowServerObjectSource _flowServerObjectSource;

        public PortalDataSourceService(NoneStatics noneStatics,
                                       IWorkflowRunnerService workflowRunnerService,
                                       IWorkflowService workflowService,
                                       ISessionService sessionService,
                                       ICacheManager<TableTrinket> dataSourceWorkflowCache,
                                       ICacheManager<TableTrinket> datasourceWorkflowUserCache,
                                       IFlowServerObjectSource flowServerObjectSource)
        {
            _noneStatics = noneStatics;
            _sessionService = sessionService;
            _workflowRunnerService = workflowRunnerService;
            _workflowService = workflowService;
            _dataSourceWorkflowCache = dataSourceWorkflowCache;
            _dataSourceWorkflowUserCache = datasourceWorkflowUserCache;
            _flowServerObjectSource = flowServerObjectSource;
        }

        /// <summary>
        /// Validates the published workflow's schema and builds its config: a start parameter named
        /// "Input" must be a table, and paging/filtering workflows also need a "QuerySettings"
        /// record.
        /// </summary>
        public SharedDataSourceWorkflowConfig GetDataSourceWorkflowConfig(Guid workflowIdentifier)
        {
            var workflow = _workflowService.GetPublishedDesignerWorkflowHeaderOrThrow(workflowIdentifier);
            var inputs = VariableSchema.Parse(workflow.StartParametersSchemaVariable).ToList();
            // Only table-typed outputs are kept, so non-table output variables never appear in
            // TableVariableNames.
            var outputs = VariableSchema.Parse(workflow.OutputVariableCollectionSchemaVariable).OfType<TableVariable>();
            var input = inputs.FirstOrDefault(p => p.Name == "Input") as TableVariable;
            if (input is null)
            {
                throw new Exception("Data source workflow must contains start parameter 'Input' as TableVariable.");
            }

            if (workflow.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSourceWithPagingAndFilteringWorkflow)
            {
                if (!(inputs.FirstOrDefault(p => p.Name == "QuerySettings") is RecordVariable _))
                {
                    throw new Exception("Data source workflow must contains start parameter 'QuerySettings' as RecordVariable.");
                }
            }

            // QuerySettings is always a fresh default instance; nothing from the schema is copied
            // into it.
            return new SharedDataSourceWorkflowConfig
            {
                WorkflowIdentifier = workflow.Identity,
                WorkflowName = workflow.WorkflowName,
                Input = input.ToSharedTableVariable(),
                QuerySettings = new SharedQuerySettings(),
                Output = new SharedDataSourceWorkflowOutput
                {
                    TableVariableNames = outputs.Select(v => v.Name).ToList()
                }
            };
        }

        /// <summary>
        /// Passes the caller's includeDataSourceItems flag to the workflow list, then maps the
        /// result to tree items.
        /// </summary>
        public IEnumerable<WorkflowTreeItem> GetDataSourceWorkflowItems(string language, bool includeDataSourceItems)
        {
            return ProcessDataSourceWorkflowItems(this._workflowService.GetDataSourceWorkflowList(includeDataSourceItems), language, _flowServerObjectSource);
        }

        /// <summary>
        /// Same mapping as GetDataSourceWorkflowItems, but uses the list overload that takes no
        /// flag.
        /// </summary>
        public IEnumerable<WorkflowTreeItem> GetDataSourceWorkflowList(string language)
        {
            return ProcessDataSourceWorkflowItems(this._workflowService.GetDataSourceWorkflowList(), language, _flowServerObjectSource);
        }

        /// <summary>
        /// Throws first if no published workflow header exists for the identifier, before any data
        /// is fetched.
        /// </summary>
        public async Task<SharedDataSourceWorkflowResponse> GetWorkflowDataAsync(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
        {
            var designerWorkflowHeader = _workflowService.GetPublishedDesignerWorkflowHeaderOrThrow(dataSourceRequest.WorkflowIdentifier);

            try
            {
                SharedDataSourceWorkflowResponse toReturn;
                // Only plain data-source workflows use the cache; a paging/filtering workflow
                // receives QuerySettings itself and so runs on every request.
                if (designerWorkflowHeader.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSourceWorkflow)
                {
                    toReturn = await GetCacheableData(sittingKey, dataSourceRequest).ConfigureAwait(false);
                }
                else
                {
                    toReturn = await GetNoneCacheableData(sittingKey, dataSourceRequest).ConfigureAwait(false);
                }

                return toReturn;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the workflow without caching and returns its output as a binary response.
        /// </summary>
        public async Task<WorkflowOutputResponse> GetWorkflowDataAsStreamAsync(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
        {
            if (sittingKey == Guid.Empty)
            {
                throw new ArgumentException("SittingKey cannot be empty Guid.");
            }

            if (dataSourceRequest == null)
            {
                throw new ArgumentException("DataSourceRequest cannot be null.");
            }

            var result = await ExecuteWorkflowAsync(sittingKey, dataSourceRequest).ConfigureAwait(false);

            // A Stream result must carry "Data", "FileType" and "FileName"; the cleanup callback
            // is handed to the response instead of being called here.
            if (result.OutputType == SharedWorkflowOutputType.Stream)
            {
                return new WorkflowOutputResponse(result.Output["Data"], 
                                                  result.Output["FileType"].AsString().ToString(), 
                                                  result.Output["FileName"].AsString().ToString(),
                                                  result.ObservableTreasurer.TryRemoveWrittenTreasures);
            }
            else if (result.Output.Values.Count() == 1 && result.Output.Values.First().IsBinary())
            {
                // Fallback when the output type is not Stream: exactly one output value, and it
                // must be binary.
                return new WorkflowOutputResponse(result.Output.Values.First());
            }
            else
            {
                // Reached when there are zero or several output values, or a single non-binary
                // one.
                throw new InvalidOperationException("Binary data workflow must return one single data value.");
            }
        }

        /// <summary>
        /// Looks up a table-typed output by exact name and returns its field names; a non-table
        /// variable with that name counts as not found.
        /// </summary>
        public IEnumerable<string> GetWorkflowDataFieldNames(Guid workflowIdentifier, string outputVariableName)
        {
            var workflow = _workflowService.GetPublishedDesignerWorkflowHeaderOrThrow(workflowIdentifier);
            var outputs = VariableSchema.Parse(workflow.OutputVariableCollectionSchemaVariable).OfType<TableVariable>();
            var output = outputs.FirstOrDefault(v => v.Name == outputVariableName);

            if(output is null)
            {
                throw new Exception($"Unable to find table variable '{outputVariableName}'.");
            }
            return output.FieldNames();
        }

        /// <summary>
        /// Runs the workflow on every call and returns the named table together with the workflow's
        /// own TotalCount.
        /// </summary>
        private async Task<SharedDataSourceWorkflowResponse> GetNoneCacheableData(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
        {
            var workflowResult = await this.ExecuteWorkflowAsync(sittingKey, dataSourceRequest).ConfigureAwait(false);

            try
            {
                return new SharedDataSourceWorkflowResponse
                {
                    Output = await (await GetDataFromWorkflowOutput(workflowResult.Output, dataSourceRequest.OutputVariableName)).ToSharedTable(),
                    TotalCount = GetTotalCountFromWorkflowOutput(workflowResult.Output)
                };
            }
            finally
            {
                // Runs even when reading the table or TotalCount throws, so written treasures are
                // released on both paths.
                await workflowResult.ObservableTreasurer.TryRemoveWrittenTreasures();
            }
        }

        /// <summary>
        /// Fetches the full table, possibly from cache, then applies the request's query settings
        /// in memory.
        /// </summary>
        private async Task<SharedDataSourceWorkflowResponse> GetCacheableData(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
        {
            var data = await this.GetData(sittingKey, dataSourceRequest).ConfigureAwait(false);

            var tableOperationsExecutor = new TableOperationsExecutor();
            // The third argument is passed as null here.
            var result = await tableOperationsExecutor.GetTableOperationsResult(data, dataSourceRequest.QuerySettings, null);

            // TotalCount comes from the operations result's FilteredCount, not from the workflow
            // output.
            return new SharedDataSourceWorkflowResponse
            {
                Output = await result.ResultData.ToSharedTable(),
                TotalCount = result.FilteredCount
            };

        }

        /// <summary>
        /// Picks one of three sources: a fresh run with no caching, a fresh run that overwrites the
        /// cache, or a cache read that falls back to a run.
        /// </summary>
        private async Task<TableTrinket> GetData(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
        {
            // True only if at least one global variable has a non-whitespace value; e.g.
            // {"Region": "  "} is false, so that request still goes to the cache.
            var validGlobalVariables = dataSourceRequest.GlobalVariables != null &&
                                       dataSourceRequest.GlobalVariables.Select(x => x).Where(x => !string.IsNullOrWhiteSpace(x.Value)).Any();

            if (validGlobalVariables)
            {
                return await GetDataFromWorkflow(sittingKey, dataSourceRequest).ConfigureAwait(false);
            }
            else if (dataSourceRequest.RefreshWorkflowCache)
            {
                // A refresh skips the cache read but still writes, so later non-refresh requests
                // see the new data.
                var data = await this.GetDataFromWorkflow(sittingKey, dataSourceRequest).ConfigureAwait(false);
                this.SetDataInCache(sittingKey, dataSourceRequest, data);

                return data;
            }
            else
            {
                return await GetDataFromCache(sittingKey, dataSourceRequest).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Mirrors the key choice in GetDataFromCache so a refreshed table lands where later reads
        /// look for it.
        /// </summary>
        private void SetDataInCache(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest, TableTrinket data)
        {
            // A null input, or one with no rows, is the only case that may use the shared cache,
            // and only when individual caching is off.
            if (dataSourceRequest.Input == null || !dataSourceRequest.Input.Rows.Any())
            {
                if (!dataSourceRequest.UseIndividualCache)
                {
                    // Put replaces any existing entry, unlike the Add used on cache misses.
                    this._dataSourceWorkflowCache.Put($"{dataSourceRequest.WorkflowIdentifier}{dataSourceRequest.OutputVariableName}", data);
                    return;
                }
            }

            // Reached when input rows exist or individual caching is requested. A null
            // OutputVariableName interpolates as empty, matching the empty-string fallback used
            // when reading.
            var key = $"{dataSourceRequest.WorkflowIdentifier}{sittingKey}{dataSourceRequest.OutputVariableName}";
            this._dataSourceWorkflowUserCache.Put(key, data);
        }

        /// <summary>
        /// Returns the single semaphore stored for a key, creating it on first use.
        /// </summary>
        private SemaphoreSlim GetFromCache(string key, Func<SemaphoreSlim> valueFactory)
        {
            // Wrapping the factory in Lazy means racing callers may each build a Lazy, but only
            // the one GetOrAdd stores is ever evaluated, so one semaphore exists per key.
            var newLazyValue = new Lazy<SemaphoreSlim>(valueFactory);

            var returnedLazyValue = CacheSemaphores.GetOrAdd(key, newLazyValue);

            return returnedLazyValue.Value;
        }

        /// <summary>
        /// Reads the table from the shared or per-sitting cache, running the workflow and storing
        /// the result on a miss.
        /// </summary>
        private async Task<TableTrinket> GetDataFromCache(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
        {
            // Normalises a null output name to empty so keys are stable; e.g. workflow G with no
            // name gives key "G" in the shared cache.
            var outputVariableName = string.IsNullOrEmpty(dataSourceRequest.OutputVariableName)
                ? string.Empty
                : dataSourceRequest.OutputVariableName;

            // Requests that carry input rows are always cached per sitting, since results may
            // depend on that input.
            if (dataSourceRequest.Input != null && dataSourceRequest.Input.Rows.Any())
            {
                var key = dataSourceRequest.WorkflowIdentifier.ToString() + sittingKey + outputVariableName;

                // The cache read completes synchronously; the continuation either returns the hit
                // or runs the workflow, and Unwrap flattens the nested task.
                return await Task.FromResult(this._dataSourceWorkflowUserCache.Get(key))
                    .ContinueWith(async t =>
                    {
                        if (t.Result != null)
                        {
                            return t.Result;
                        }
                        else
                        {
                            var response = await this.GetDataFromWorkflow(sittingKey, dataSourceRequest).ConfigureAwait(false);

                            if (response != null)
                            {
                                // A null result is not stored, so the next request runs the
                                // workflow again.
                                this._dataSourceWorkflowUserCache.Add(key, response);
                            }

                            return response;
                        }
                    }).Unwrap();
            }
            else
            {
                // Shared-cache path: every sitting reads the same entry, so the workflow runs
                // under the requesting sitting's session only on a miss.
                if (!dataSourceRequest.UseIndividualCache)
                {
                    var nonIndividualKey = dataSourceRequest.WorkflowIdentifier.ToString() + outputVariableName;
                    // Uses the same string as the cache key, so each workflow/output pair has its
                    // own gate.
                    var semaphore = GetFromCache(nonIndividualKey, () => new SemaphoreSlim(1, 1));

                    // Only one request per key enters; the others wait and then find the value the
                    // first one stored, instead of each running the workflow.
                    await semaphore.WaitAsync().ConfigureAwait(false);
                    try
                    {
                        // Checked again inside the gate, because a request that waited may find
                        // the entry filled by the one ahead of it.
                        var cachedValue = this._dataSourceWorkflowCache.Get(nonIndividualKey);

                        if (cachedValue != null)
                            return cachedValue;

                        var response = await GetDataFromWorkflow(sittingKey, dataSourceRequest).ConfigureAwait(false);

                        // A null result is not cached, so the next waiter runs the workflow again
                        // itself.
                        if (response != null)
                        {
                            this._dataSourceWorkflowCache.Add(nonIndividualKey, response);
                        }

                        return response;
                    }
                    finally
                    {
                        // Released in finally so a failing workflow run cannot leave the key
                        // blocked for later requests.
                        semaphore.Release();
                    }
                }

                // Reached only when individual caching is requested without input rows; this
                // per-sitting path has no gate, so parallel misses may each run the workflow.
                var key = dataSourceRequest.WorkflowIdentifier.ToString() + sittingKey + outputVariableName;
                return await Task.FromResult(this._dataSourceWorkflowUserCache.Get(key))
                    .ContinueWith(async t =>
                    {
                        if (t.Result != null)
                        {
                            return t.Result;
                        }
                        else
                        {
                            var response = await this.GetDataFromWorkflow(sittingKey, dataSourceRequest).ConfigureAwait(false);

                            if (response != null)
                            {
                                this._dataSourceWorkflowUserCache.Add(key, response);
                            }

                            return response;
                        }
                    }).Unwrap();
            }
        }

        /// <summary>
        /// Runs the workflow and extracts the named table, releasing written treasures afterwards
        /// on success or failure.
        /// </summary>
        private async Task<TableTrinket> GetDataFromWorkflow(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
        {
            var workflowResult = await ExecuteWorkflowAsync(sittingKey, dataSourceRequest).ConfigureAwait(false);

            try
            {
                return await GetDataFromWorkflowOutput(workflowResult.Output, dataSourceRequest.OutputVariableName);
            }
            finally
            {
                // The table is already extracted and made primary in memory before this cleanup
                // runs.
                await workflowResult.ObservableTreasurer.TryRemoveWrittenTreasures();
            }
        }

        /// <summary>
        /// Restores the sitting, builds the named inputs and runs the workflow; on success the
        /// caller owns the returned treasurer and must release its written treasures.
        /// </summary>
        private async Task<WorkflowRunnerResultWithObservableTreasurer<RecordTrinket>> ExecuteWorkflowAsync(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
        {
            var sitting = _sessionService.RestoreSittingOrThrow(sittingKey);
            // The wrapper tracks what the run writes so it can be removed later through
            // TryRemoveWrittenTreasures.
            var treasurer = new ObservableTreasurer(_noneStatics.CreateTreasurer(sitting));
            // The in-memory factory is used only to turn query settings into a trinket.
            var tableFactory = TableTrinketFactory.StoreInMemoryFactory();
            var inputTrinkets = new TrinketDictionary();

            // Each optional request part becomes a start input only when present: "Input",
            // "GlobalVariables" and "QuerySettings".
            if (dataSourceRequest.Input != null)
            {
                inputTrinkets.Add("Input", await dataSourceRequest.Input.ToTableTrinket());
            }

            if (dataSourceRequest.GlobalVariables != null && dataSourceRequest.GlobalVariables.Count > 0)
            {
                // Every global variable value, including blank ones, is passed to the workflow as
                // a string trinket keyed by the variable name.
                var variables = new RecordTrinket(dataSourceRequest.GlobalVariables.Keys, dataSourceRequest.GlobalVariables.Values.Select(StringTrinket.Create));
                inputTrinkets.Add("GlobalVariables", variables);
            }

            if (dataSourceRequest.QuerySettings != null)
            {
                inputTrinkets.Add("QuerySettings", await dataSourceRequest.QuerySettings.ToTrinketAsync(treasurer, tableFactory));
            }

            try
            {
                // No connector authentication infos are passed; external credentials, access token
                // and portlet id come from the request.
                var result = await _workflowRunnerService.RunWorkflowAsync(sitting,
                                                                           dataSourceRequest.WorkflowIdentifier,
                                                                           dataSourceRequest.LanguageCode,
                                                                           inputTrinkets,
                                                                           treasurer,
                                                                           dataSourceRequest.ExternalCredentials,
                                                                           Enumerable.Empty<SharedConnectorAuthenticationInfo>(),
                                                                           dataSourceRequest.AccessToken,
                                                                           dataSourceRequest.PortletId).ConfigureAwait(false);

                // A null result is turned into an exception so that the catch below also cleans up
                // in this case.
                if (result == null)
                {
                    throw new Exception("No datasource workflow output.");
                }
                // Keeps the treasurer with the output so callers can release written treasures
                // after reading it.
                return new WorkflowRunnerResultWithObservableTreasurer<RecordTrinket>(result.Output, result.OutputType, treasurer);
            }
            catch
            {
                // On any failure nothing is returned to a caller, so treasures written so far are
                // removed here before rethrowing.
                await treasurer.TryRemoveWrittenTreasures();
                throw;
            }

        }

        /// <summary>
        /// Checks in order that the name is non-empty, present in the output and bound to a table,
        /// throwing a distinct message for each.
        /// </summary>
        private static async ValueTask<TableTrinket> GetDataFromWorkflowOutput(RecordTrinket workflowOutput, string outputVariableName)
        {
            if (string.IsNullOrEmpty(outputVariableName))
            {
                throw new Exception("Empty output variable name.");
            }

            if (!workflowOutput.ContainsKey(outputVariableName))
            {
                throw new Exception($"Unable to find variable {outputVariableName} in datasource workflow output.");
            }

            if (!(workflowOutput[outputVariableName] is TableTrinket table))
            {
                throw new Exception($"Variable {outputVariableName} in not table variable.");
            }

            // EnsurePrimary is applied with an in-memory factory before the table is returned.
            return (await table.EnsurePrimary(TableTrinketFactory.StoreInMemoryFactory())) as TableTrinket;
        }

        /// <summary>
        /// Reads the workflow-reported "TotalCount" and converts it to int, throwing when the key
        /// is missing.
        /// </summary>
        private static int GetTotalCountFromWorkflowOutput(RecordTrinket workflowOutput)
        {
            if (!workflowOutput.ContainsKey("TotalCount"))
            {
                throw new Exception($"Unable to find variable TotalCount in datasource workflow output.");
            }

            // Converted through its native value's string form, so any type whose text is an
            // integer works.
            var totalCount = workflowOutput["TotalCount"].ToNativeType();
            // Default integer parsing means 42 or "42" gives 42, while "42.0" or a value above
            // int.MaxValue fails and throws.
            if (!int.TryParse(totalCount.ToString(), out var intResult))
            {
                throw new Exception($"Unable to convert value '{totalCount}' to 'TotalCount'.");
            }

            return intResult;
        }

        /// <summary>
        /// Maps each server object to a flat tree item; children lists are always empty and every
        /// item is marked as a machine workflow.
        /// </summary>
        private static List<WorkflowTreeItem> ProcessDataSourceWorkflowItems(List<ServerFlowObject> items, string language, IFlowServerObjectSource flowServerObjectSource)
        {
            var toReturn = new List<WorkflowTreeItem>();
            items.ForEach(item =>
            {
                // Uses the title translated into the requested language, falling back to the
                // metadata name when no translation exists or it is empty.
                var name = item.Metadata.GetTitleOrNull()?.GetTranslationOrNull(language);
                // IsPublished is true only when the source reports an active version; the two
                // data-source flags mirror the predefined input kind.
                toReturn.Add(new WorkflowTreeItem
                {
                    Name = string.IsNullOrEmpty(name) ? item.Metadata.Name : name,
                    Id = item.Identifier.ToString(),
                    Children = new List<WorkflowTreeItem>(),
                    IsMachineWorkflow = true,
                    IsPublished = flowServerObjectSource.GetActiveServerObjectVersionOrNull(item.Identifier) != null,
                    IsDataSourceWorkflow = item.Metadata.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSourceWorkflow,
                    IsDataSourceWithPagingAndFilteringWorkflow =
                        item.Metadata.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSourceWithPagingAndFilteringWorkflow
                });
            });

            return toReturn;
        }
    }
}
