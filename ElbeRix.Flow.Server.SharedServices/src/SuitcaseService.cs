/*
 * Lists the suitcases a sitting's user can reach and packs one of them for transfer by running its
 * workflow headless on the server. GetSuitcases gathers suitcase version identifiers from the
 * user's workflow list and turns each resolvable one into a SharedSuitcase. PackSuitcaseAsync
 * clears earlier stored data, unpacks the workflow, and runs it in a
 * HeadlessWorkflowExecutionContext. A treasurer, created per sitting, suitcase and fresh instance
 * identifier, collects what the run stores. The resulting record trinket is then serialized
 * together with the treasurer's inventory.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.Headless;
using ElbeRix.Flow.Server.SharedServices.Suitcases;
using ElbeRix.Framework;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Service that handles suitcases. It lists available suitcases and packages one into a response
    /// structure to be transferred over to the side-loading phone.
    /// </summary>
    public class SuitcaseService
    {
        /// <summary>
        /// Most of these dependencies are only handed on to HeadlessWorkflowExecutionContext; the
        /// configuration manager is read here for the large-table setting and the walk logger.
        /// </summary>
        private readonly IConfigurationManager _configurationManager;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IWorkflowSource _workflowSource;
        private readonly IWorkflowService _workflowService;
        private readonly IUserService _userService;
        private readonly IPackingKit _packingKit;
        private readonly SuitcaseStorageManager _suitcaseStorageManager;
        private readonly IEventRegistrerService _eventRegistrerService;
        private readonly IBasicAdminService _basicAdminService;
        private readonly IConnectorTaskService _connectorTaskService;
        private readonly IApplicationPackageConnectorService _applicationPackageConnectorService;
        private readonly IConnectorAuthenticationDefinitionProvider _connectorAuthenticationDefinitionProvider;
        private readonly GlobalAppPackageCacheResolver _globalAppPackageCacheResolver;

        /// <summary>
        /// Only stores the given dependencies; no work is done until a method is called.
        /// </summary>
        public SuitcaseService(
            IConfigurationManager configurationManager,
            IFlowServerObjectSource flowServerObjectSource,
            IWorkflowSource workflowSource,
            IPackingKit packingKit,
            SuitcaseStorageManager suitcaseStorageManager,
            IWorkflowService workflowService,
            IConnectorTaskService connectorTaskService,
            IApplicationPackageConnectorService applicationPackageConnectorService,
            IBasicAdminService basicAdminService,
            IUserService userService,
            IEventRegistrerService eventRegistrerService,
            IConnectorAuthenticationDefinitionProvider connectorAuthenticationDefinitionProvider,
            GlobalAppPackageCacheResolver globalAppPackageCacheResolver
        )
        {
            _configurationManager = configurationManager;
            _flowServerObjectSource = flowServerObjectSource;
            _workflowSource = workflowSource;
            _workflowService = workflowService;
            _userService = userService;
            _packingKit = packingKit;
            _suitcaseStorageManager = suitcaseStorageManager;
            _eventRegistrerService = eventRegistrerService;
            _applicationPackageConnectorService = applicationPackageConnectorService;
            _basicAdminService = basicAdminService;
            _connectorTaskService = connectorTaskService;
            _connectorAuthenticationDefinitionProvider = connectorAuthenticationDefinitionProvider;
            _globalAppPackageCacheResolver = globalAppPackageCacheResolver;
        }

        /// <summary>
        /// Gets all suitcases given the rights defined in the sitting.
        /// </summary>
        /// <param name="sitting">The sitting holding our user with which the suitcases are to be retrieved.</param>
        /// <returns>Enumeration of all our suitcases as SharedSuitcase.</returns>
        public IEnumerable<SharedSuitcase> GetSuitcases(ServerSitting sitting)
        {
            // Workflows whose identifier list is null add nothing, and Distinct drops repeats, so
            // workflows A {v1, v2} and B {v2} yield v1 and v2 once each.
            var suitcaseVersionIdentifiers =
                _workflowService.GetWorkflowList(sitting).SelectMany(h => h.SuitcaseVersionIdentifiers ?? Enumerable.Empty<Guid>())
                    .Distinct();
            // The method is an iterator, so these lookups run lazily and are repeated on every
            // enumeration of the result.
            foreach (var version in suitcaseVersionIdentifiers)
            {
                // An identifier with no stored version or object is skipped, so the other
                // suitcases are still listed.
                SharedFlowServerObjectVersion soVersion = _flowServerObjectSource.GetFlowServerObjectVersionOrNull(version);
                if (soVersion == null) continue;
                var workflow = _flowServerObjectSource.GetFlowServerObjectOrNull(soVersion.ServerObjectIdentifier);
                if (workflow == null) continue;
                // A missing header does not skip the suitcase; it only leaves the authentication
                // definitions empty below.
                SharedDesignerWorkflowHeader header = _workflowSource.GetSharedWorkflowHeaderByVersionOrNull(version);

                yield return new SharedSuitcase
                {
                    IconIdentifier = workflow.Metadata.GetIconOrStringEmpty(),
                    Identifier = version,
                    Title = workflow.Metadata.GetTitleOrNull(),
                    UpdateIntervalHours = workflow.Metadata.GetOfflineUpdateInterval(),
                    AuthenticationDefinitions = header != null ? _connectorAuthenticationDefinitionProvider.GetAuthDefinitions(header.RunTimeConnectorInstances).ToList()
                        : new List<SharedClientAuthenticationDefinition>()
                };
            }
        }

        /// <summary>
        /// Packs a suitcase out of our available workflow suitcases.
        /// </summary>
        /// <param name="sitting">Our sitting that holds the user's credentials.</param>
        /// <param name="suitcaseIdentifier">The suitcase ID to be packed and returned.</param>
        public async Task<SharedSuitcaseInstance> PackSuitcaseAsync(
            ServerSitting sitting,
            Guid suitcaseIdentifier,
            IEnumerable<SharedExternalCredential> credentials,
            IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfos,
            bool allowSQLiteTables,
            string accessToken
        )
        {
            // Runs before the treasurer for this call is created, so clearing affects only data
            // stored earlier under the same sitting key and suitcase.
            await _suitcaseStorageManager.Clear(sitting.SittingKey, suitcaseIdentifier);

            // A new identifier on every call keys the treasurer, prefixes the log lines, and is
            // returned as InstanceIdentifier.
            var instanceId = Guid.NewGuid();

            // The language code passed to the execution context is fixed and does not depend on
            // the user.
            var languageCode = "en";

            // prepare and run workflow
            ServerUser user = _userService.Get(sitting.Session.Login);

            var serializedWorkflow = await _workflowService.GetSerializedWorkflow(suitcaseIdentifier);

            // The same identifier used for listing suitcases selects the serialized workflow here.
            var workflow = await _packingKit.ReadAndUnpack<Workflow>(serializedWorkflow);
            var treasurer = _suitcaseStorageManager.CreateTreasurer(sitting.SittingKey, suitcaseIdentifier, instanceId);

            // The user's roles come from the user looked up by the session login, and a null
            // access token becomes an empty string.
            var context = new HeadlessWorkflowExecutionContext(_packingKit, _workflowService, _eventRegistrerService,
                    _basicAdminService, _userService, _connectorTaskService, _applicationPackageConnectorService,
                    sitting, treasurer, languageCode, _userService.GetAllRoles(user), credentials, connectorAuthenticationInfos, false, allowSQLiteTables, accessToken ?? string.Empty,
                    _globalAppPackageCacheResolver);
            // Both objects start empty for each packing run.
            var neighborhood = new NoNeighborHood();
            var trinkets = new TrinketDictionary();

            var execution = await MachineWorkflowExecution.Create(workflow, context, neighborhood, trinkets);
            // The logger may be null, and its line prefix carries the instance identifier so the
            // log lines of one packing run can be matched.
            IWalkLogger logger = WorkflowRunnerService.GetWalkLoggerOrNull(_configurationManager, user, workflow.WorkflowName, () => $"(Log Correlation ID: {instanceId}) > ");
            // The run is wrapped in a time measurement and uses CancellationToken.None, so it
            // cannot be cancelled from here.
            var workflowResult = await Framework.Diagnostic.RootTimeMeasurement.MeasureAsync(t =>
                execution.RunAsync(t, CancellationToken.None, logger),
                null);

            // When the SupportLargeTablesInSuitcases setting is true, the tables in the result are
            // re-stored through the context's table factory before packing; otherwise the trinket
            // is packed as the run returned it.
            RecordTrinket treasure = _configurationManager.GetBoolSetting("SupportLargeTablesInSuitcases")
                ? await workflowResult.RecordTrinket.EnsureTablesStoredOptimally(context.TableFactory)
                : workflowResult.RecordTrinket;

            // Inventory is copied with ToList after the run, so it holds everything the treasurer
            // stored during execution. FillDate is local time, unlike the UTC timestamps used
            // elsewhere.
            var result = new SharedSuitcaseInstance
            {
                InstanceIdentifier = instanceId,
                SuitcaseIdentifier = suitcaseIdentifier,
                RootTrinket = new PackedContent(await _packingKit.PackAndWrite(treasure)),
                Inventory = treasurer.AllTreasures.ToList(),
                FillDate = DateTime.Now
            };

            return result;
        }
    }
}
