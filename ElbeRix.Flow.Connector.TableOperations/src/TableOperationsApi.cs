/*
 * Runs the connector's operations at workflow execution time. Execute picks a path by the concrete
 * type of the operation description. Both paging operations read their input table and query
 * settings from the trinket space (the portal one also reads its pre-search predicates) and share
 * ExecuteTableOperations. The definitions operation returns a record it builds itself. The async
 * engine calls are waited on synchronously, so Execute stays synchronous, and the result record's
 * keys match the output identifiers declared in MetadataService.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static ElbeRix.Flow.ApiConnector.AssemblyApi.AssemblyCaller;
using static ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;

namespace ElbeRix.Flow.Connector.TableOperations
{
    public class TableOperationsApi : IApiSourceExtended
    {
        public TableOperationsApi()
        {
            MetadataService = new MetadataService();
        }

        /// <summary>
        /// Any other description type, including a null operation, falls to the default branch and
        /// throws NotSupportedException, because type patterns never match null.
        /// </summary>
        public Trinket Execute(OperationDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory)
        {
            switch (operation)
            {
                case TableOperationsMethodDescription tableOperationsMethod:
                    return ExecuteTableOperationsMethod(tableOperationsMethod, trinkets, treasurer, tableTrinketFactory);
                case TableOperationsPredefsMethodDescription tableOperationsPredefsMethod:
                    // This path reads no input values; the record comes entirely from the
                    // description.
                    return tableOperationsPredefsMethod.GetPredefRecordTrinket();
                case PortalTableOperationsMethodDescription tableOperationsMethodPortal:
                    return ExecutePortalTableOperationsMethod(tableOperationsMethodPortal, trinkets, treasurer, tableTrinketFactory);
                default:
                    throw new NotSupportedException("Invalid operation");
            }
        }

        private static Trinket ExecutePortalTableOperationsMethod(PortalTableOperationsMethodDescription tableOperationsMethod, ITrinketSpace trinkets, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            var inputTableTrinket = tableOperationsMethod.GetInputTableTrinket(trinkets);
            var sharedQuerySettings = tableOperationsMethod.GetQuerySettings(trinkets);
            var preSearchOrNull = tableOperationsMethod.GetPreSearchOrNull(trinkets);

            return ExecuteTableOperations(inputTableTrinket, sharedQuerySettings, preSearchOrNull, treasurer, tableTrinketFactory);
        }

        private static Trinket ExecuteTableOperationsMethod(TableOperationsMethodDescription tableOperationsMethod, ITrinketSpace trinkets, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            var inputTableTrinket = tableOperationsMethod.GetInputTableTrinket(trinkets);
            var sharedQuerySettings = tableOperationsMethod.GetQuerySettings(trinkets);

            // The plain operation has no pre-search input, so null is passed in its place.
            return ExecuteTableOperations(inputTableTrinket, sharedQuerySettings, null, treasurer, tableTrinketFactory);
        }

        /// <summary>
        /// The executor's async work runs in a thread-pool task that is waited on synchronously.
        /// The filtered count is then turned into a trinket by the engine converter, using the
        /// count's runtime type. The table and the count are packed into one record.
        /// </summary>
        private static Trinket ExecuteTableOperations(TableTrinket inputTableTrinket, SharedQuerySettings sharedQuerySettings, List<SharedQuerySearchPredicate> preSearchOrNull, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            var operationsExecutor = new TableOperationsExecutor();
            var result = Task.Run(async () => await operationsExecutor.GetTableOperationsResult(inputTableTrinket, sharedQuerySettings, preSearchOrNull)).GetAwaiter().GetResult();

            // These keys must equal the output identifiers that MetadataService declares for both
            // paging operations.
            return new RecordTrinket(new Dictionary<string, Trinket>
            {
                { "OutputTable", result.ResultData},
                { "TotalCount", Task.Run(async () =>
                    await EngineConverter.ObjectToTrinketAsync(result.FilteredCount.GetType(), result.FilteredCount, treasurer, tableTrinketFactory)).GetAwaiter().GetResult() }
            });
        }

        /// <summary>
        /// Set once per API instance, so each TableOperationsApi carries its own metadata tree.
        /// </summary>
        public IApiConnectorMetadataService MetadataService { get; }
    }
}
