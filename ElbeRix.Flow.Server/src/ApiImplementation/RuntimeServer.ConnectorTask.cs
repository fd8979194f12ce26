using System;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    public partial class RuntimeServer
    {
        /// <summary>
        /// Runs one connector task of a workflow version for a client: the arguments are unpacked, the
        /// task is resolved with the connectors of the workflow's application package and run, its
        /// use is logged for the upgrade companion, and the packed results are returned. The password
        /// arrives in plain text (the handler decrypts it). Tables stay in memory unless the client
        /// asks for treasure tables (SQLite ones when allowed). An empty process id means none.
        /// </summary>
        public async Task<FlowServerResponse<PackedContent>> ExecuteConnectorTaskAsync(ServerSitting sitting, Guid workflowIdentity, Guid workflowVersion,
            Guid connectorTaskId, string connectorName, string designerLabel, PackedContent arguments, string password, bool isPasswordEncrypted,
            string token, Guid executionId, Guid processId, bool useTreasuresForTables, bool allowSQLiteTables, bool hasUserAgent,
            CancellationToken cancellationToken)
        {
            try
            {
                Guid? processIdentity = processId == Guid.Empty ? null : processId;
                var treasurer = _noneStatics.CreateTreasurer(sitting, processIdentity);
                var tableFactory = useTreasuresForTables
                    ? TableTrinketFactory.StoreOnDiskFactory(treasurer, _packingKit, allowSQLiteTables ? new ServerSQLitePlatform() : null)
                    : TableTrinketFactory.StoreInMemoryFactory();
                var input = await (await _noneStatics.CreatePackingContext(sitting, processIdentity)
                    .ReadAndUnpack<TrinketDictionary>(arguments.Data)).ToReadOnlyDictionary().ConfigureAwait(false);
                var appPackageConnectors = _applicationPackageConnectorService.GetApplicationPackageConnectors(sitting,
                    _workflowService.GetApplicationPackageIdFromWorkflowVersion(workflowVersion));

                var result = await _connectorTaskService.ExecuteAsync(sitting, processIdentity, workflowIdentity, workflowVersion,
                    connectorTaskId.ToString(), designerLabel, input, treasurer, tableFactory, password, token, appPackageConnectors,
                    cancellationToken).ConfigureAwait(false);

                _upgradeCompanionService.Log(workflowIdentity, workflowVersion, sitting.Session?.Login, sitting.OperatingSystem, connectorTaskId.ToString(), hasUserAgent);
                return new FlowServerResponse<PackedContent>(new PackedContent(await _noneStatics.CreatePackingContext(sitting, processIdentity).PackAndWrite(result)));
            }
            catch (ElbeRix.Flow.Connector.ConnectorException conex)
            {
                return new FlowServerResponse<PackedContent>(ServerFailure.ConnectorFailure(conex.ConnectorInfo, conex.AllMessages()));
            }
            catch (ElbeRix.Flow.Client.FlowClientUserMessageException ex)
            {
                return new FlowServerResponse<PackedContent>(ServerFailure.ServerCrush(ex.DetailText));
            }
            catch (Exception ex)
            {
                return new FlowServerResponse<PackedContent>(ServerFailure.ServerCrush(ex.Message));
            }
        }
    }
}
