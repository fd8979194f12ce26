/*
 * Runs a stored workflow headlessly on the server and returns its output records. The string-login
 * overloads resolve the user and open a transient sitting. They unpack the workflow, start a
 * process only for multi-user workflows and build a treasurer and an execution context. They then
 * run the workflow and hand every execution it spawns to the execution service before registering
 * an end-of-workflow event. The sitting-based overload instead runs a published workflow with a
 * caller-supplied sitting, treasurer and credentials, and spawns nothing. Walk logging to disk is
 * switched on per run by the "enableWalkLogging" setting.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.Headless;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Framework.Diagnostic;
using CacheManager.Core;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.Threading;
using Newtonsoft.Json;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Configuration;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// The string-login entry points all funnel into the private user-based RunWorkflowAsync. The
    /// auto-clean flag there decides whether the treasurer is cleared after the run or left to the
    /// caller.
    /// </summary>
    public class WorkflowRunnerService : IWorkflowRunnerService
    {
        private readonly NoneStatics _noneStatics;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IWorkflowService _workflowService;
        private readonly ExecutionService _executionService;
        private readonly IProcessService _processService;
        private readonly IUserService _userService;
        private readonly ISessionService _sessionService;
        private readonly IBasicAdminService _basicAdminService;
        private readonly IEventRegistrerService _eventRegistrerService;
        private readonly IConnectorTaskService _connectorTaskService;
        private readonly IApplicationPackageConnectorService _applicationPackageConnectorService;
        private readonly Framework.Diagnostic.Log.INcLogger _ncLogger;
        private readonly IConfigurationManager _configurationManager;
        private readonly GlobalAppPackageCacheResolver _globalAppPackageCacheResolver;

        public WorkflowRunnerService(
            NoneStatics noneStatics,
            IFlowServerObjectSource flowServerObjectSource,
            IWorkflowService workflowService,
            IEventRegistrerService eventRegistrerService,
            ISessionService sessionService,
            IProcessService processService,
            ExecutionService executionService,
            IBasicAdminService basicAdminService, IUserService userService, IConnectorTaskService connectorTaskService,
            IApplicationPackageConnectorService applicationPackageConnectorService, Framework.Diagnostic.Log.INcLogger ncLogger, IConfigurationManager configurationManager, GlobalAppPackageCacheResolver globalAppPackageCacheResolver)
        {
            _noneStatics = noneStatics;
            _flowServerObjectSource = flowServerObjectSource;
            _workflowService = workflowService;
            _executionService = executionService;
            _eventRegistrerService = eventRegistrerService;
            _userService = userService;
            _basicAdminService = basicAdminService;
            _processService = processService;
            _sessionService = sessionService;
            _connectorTaskService = connectorTaskService;
            _applicationPackageConnectorService = applicationPackageConnectorService;
            _ncLogger = ncLogger;
            _configurationManager = configurationManager;
            _globalAppPackageCacheResolver = globalAppPackageCacheResolver;
        }

        #region IWorkflowRunnerService Members

        /// <summary>
        /// Convenience overload: passes a null password and CancellationToken.None, so the run
        /// cannot be cancelled from outside.
        /// </summary>
        public Task<WorkflowRunnerResult<ITrinketSpace>> RunWorkflowAsync(
            string login,
            Guid workflowVersion,
            Func<ITreasurer, IPackingKit, ITrinketSpace> input,
            string languageCode)
        {
            return RunWorkflowAsync(login, null, workflowVersion, input, languageCode, CancellationToken.None);
        }

        /// <summary>
        /// Resolves the login to a ServerUser and runs with auto-clean on, so a single-user run's
        /// treasurer is cleared once the result is built.
        /// </summary>
        public async Task<WorkflowRunnerResult<ITrinketSpace>> RunWorkflowAsync(
            string login,
            string password,
            Guid workflowVersion,
            Func<ITreasurer, IPackingKit, ITrinketSpace> input,
            string languageCode,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

  
            ServerUser user = _userService.Get(login);

            return await RunWorkflowAsync(user, workflowVersion, input, languageCode, true, cancellationToken);
        }

        /// <summary>
        /// Same as the auto-clean overload, but the treasurer of a successful single-user run is
        /// not cleared. The caller gets it through the result and must clear it later.
        /// </summary>
        public async Task<WorkflowRunnerResultWithTreasurer<ITrinketSpace>>
            RunWorkflowAsyncWithoutAutoClean(
                string login,
                string password,
                Guid workflowVersion,
                Func<ITreasurer, IPackingKit, ITrinketSpace> input,
                string languageCode,
                CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            ServerUser user = _userService.Get(login);
            return await RunWorkflowAsync(user, workflowVersion, input, languageCode, false, cancellationToken);
        }

        /// <summary>
        /// Core run for a resolved user. It loads the workflow by version, prepares sitting,
        /// process, treasurer and context, runs the workflow inside a timing measurement, forwards
        /// spawned executions and logs the end event. Treasurer cleanup is decided in the finally
        /// block.
        /// </summary>
        private async Task<WorkflowRunnerResultWithTreasurer<ITrinketSpace>> RunWorkflowAsync(ServerUser user, Guid workflowVersion,
            Func<ITreasurer, IPackingKit, ITrinketSpace> input, string languageCode, bool autoCleanTreasurer,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Set in the catch block so that the finally block also clears the treasurer of a
            // failed run when auto-clean is off.
            bool failed = false;
            // Captured before any loading so the end event's StartTime covers workflow loading as
            // well as execution.
            DateTime startTime = DateTime.Now;
            ServerSitting sitting = _sessionService.CreateTransientSitting(user);

            string serializedWorkflow = await _workflowService.GetSerializedWorkflow(workflowVersion);

            Engine.Model.Workflow workflow = await _noneStatics.PackingKit.ReadAndUnpack<Engine.Model.Workflow>(serializedWorkflow);

            // The header may be null here. It is read only after a successful run, when
            // WorkflowOutputType is taken for the result, and a missing header gives the default.
            var header = _workflowService.GetPublishedWorkflowHeaderOrNull(workflow.MainIdentity);

            // Null for single-user workflows. A non-null value later keeps the treasurer from
            // being cleared and is required to relinquish spawned executions.
            Guid? processIdentity = StartProcessIfNeeded(sitting, workflow);

            var treasurer = _noneStatics.CreateTreasurer(sitting, processIdentity);

            // Headless context with no external credentials, no connector authentication info and
            // an empty access token. Roles are all roles of the resolved user.
            var context = new HeadlessWorkflowExecutionContext(_noneStatics.PackingKit, _workflowService,
                _eventRegistrerService, _basicAdminService, _userService, _connectorTaskService,
                _applicationPackageConnectorService, sitting, treasurer, languageCode,
                _userService.GetAllRoles(user), Enumerable.Empty
                <SharedExternalCredential>(), Enumerable.Empty<SharedConnectorAuthenticationInfo>(),
                true, false, string.Empty, _globalAppPackageCacheResolver);

            // Collects executions spawned during the run so they can be relinquished after the
            // main run finishes.
            var forwarder = new SpawnedExecutionForwarder(context.ExecutionIdentity, context.ParallelTrackDispatcher, processIdentity);

            // The caller's input callback builds the initial trinkets from the treasurer and
            // packing kit. A null result is replaced by an empty TrinketDictionary.
            ITrinketSpace trinkets = input(treasurer, _noneStatics.PackingKit) ?? new TrinketDictionary();

            MachineWorkflowExecution execution = await
                MachineWorkflowExecution.Create(
                    workflow,
                    context, forwarder, trinkets);

            try
            {
                // The whole run is timed under "RUN_MACHINE_WORKFLOW". This includes relinquishing
                // spawned executions and registering the end event, not only execution.RunAsync.
                ITrinketSpace resultSpace = await RootTimeMeasurement.MeasureAsync<ITrinketSpace>("RUN_MACHINE_WORKFLOW",
                    async measurement =>
                    {
                        // The prefix factory creates a new Guid each time the logger invokes it,
                        // giving a correlation ID per invocation.
                        var runResult = await execution.RunAsync(measurement, cancellationToken, 
                            GetWalkLoggerOrNull(_configurationManager, user, workflow.WorkflowName,
                                () => $"(Log Correlation ID: {Guid.NewGuid()}) > "));

                        // A run without a record trinket yields an empty record space rather than
                        // null.
                        RecordTrinket recordTrinket = runResult.RecordTrinket ?? RecordTrinket.Empty;
                        var publicProperties = runResult.PublicProperties;

                        var trinketSpace = new RecordTrinketSpace(recordTrinket);

                        // Each spawned execution becomes a deliverable, with public properties
                        // resolved from its own trinkets, and is relinquished under the started
                        // process. processIdentity.Value throws InvalidOperationException if no
                        // process was started.
                        foreach (var spawnedExecution in forwarder.SpawnedExecutions)
                        {
                            var workflowExecutionSink = new ParallelExecutionStack();

                            var subExecutionForEntity = spawnedExecution.ToDeliverable(workflowExecutionSink,
                                await workflow.ResolvePublicProperties(spawnedExecution.Trinkets));

                            await _executionService.RelinquishExecutionAsync(sitting, user, processIdentity.Value,
                                subExecutionForEntity, _workflowService,
                                Enumerable.Empty<SharedExternalCredential>(), Enumerable.Empty<SharedConnectorAuthenticationInfo>(), false, string.Empty).ConfigureAwait(false);
                        }

                        ServerFlowObject flowServerObject = _flowServerObjectSource.GetFlowServerObjectOrNull(workflow.Identity);

                        // Uses the value of the first title translation as the event's workflow
                        // name, or "" when there is no title.
                        string workflowName =
                            flowServerObject
                                .Metadata.GetTitleOrNull()?.Translations.First().Value ?? "";

                        // The end event carries the run's public properties as variables. It has
                        // no process identity and suppresses the system event.
                        await _eventRegistrerService.RegisterEndWorkflowEvent(workflow.Identity,
                            new SharedWorkflowEvent
                            {
                                ProcessIdentity = null,
                                ExecutingUser = user.Login,
                                StartTime = startTime,
                                TimeStamp = DateTime.Now,
                                Variables = publicProperties,
                                WorkflowName = workflowName,
                                SuppressSystemEvent = true
                            }, flowServerObject);

                        return trinketSpace;
                    });

                // The boolean tells the result whether a process was started, which is the same
                // condition that keeps the treasurer alive below.
                return new WorkflowRunnerResultWithTreasurer<ITrinketSpace>(treasurer, processIdentity.HasValue, resultSpace,
                    header?.WorkflowOutputType ?? default, _ncLogger);
            }
            catch
            {
                failed = true;
                throw;
            }
            finally
            {
                // With a started process the treasurer is never cleared here. Without one it is
                // cleared when auto-clean is on or the run threw. Example: auto-clean off and
                // success leaves it intact.
                if (!processIdentity.HasValue && (autoCleanTreasurer || failed))
                {
                    await treasurer.Clear();
                }
            }
        }

        /// <summary>
        /// Runs the currently published version of a workflow with the caller's sitting, treasurer,
        /// trinkets and credentials. No process is started, no spawned executions are forwarded and
        /// the treasurer is never cleared here.
        /// </summary>
        public async Task<WorkflowRunnerResult<RecordTrinket>> RunWorkflowAsync(
            ServerSitting serverSitting,
            Guid workflowIdentifier,
            string languageCode,
            ITrinketSpace trinkets,
            ITreasurer treasurer,
            IEnumerable<SharedExternalCredential> externalCredentials,
            IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfos,
            string accessToken,
            int? portletId)
        {
            // Only external credentials get a null fallback; connector authentication infos are
            // passed through as given.
            if (externalCredentials == null)
                externalCredentials = Enumerable.Empty<SharedExternalCredential>();

            ServerUser user = _userService.Get(serverSitting.Session.Login);
            
            // Throws when the workflow has no published version; the published header's version
            // selects which workflow is supplied.
            SharedWorkflowHeader header = _workflowService.GetPublishedWorkflowHeaderOrThrow(workflowIdentifier);
            var workflow = await _workflowService.SupplyWorkflowAsync(header.Version);
            
            // Spawned executions have no forwarder on this path.
            NoNeighborHood neighbourHood = new NoNeighborHood();

            HeadlessWorkflowExecutionContext context = new HeadlessWorkflowExecutionContext(_noneStatics.PackingKit, _workflowService,
                _eventRegistrerService, _basicAdminService, _userService, _connectorTaskService,
                _applicationPackageConnectorService, serverSitting, treasurer, languageCode,
                _userService.GetAllRoles(user), externalCredentials, connectorAuthenticationInfos, true, false, accessToken, _globalAppPackageCacheResolver);

            MachineWorkflowExecution execution =
                await MachineWorkflowExecution.Create(workflow, context, neighbourHood, trinkets);

            try
            {
                // Example prefixes: a portlet id of 17 gives "(Portlet: 17)", while a null or 0 id
                // gives "(Portlet: UNKNOWN)".
                IWalkLogger? logger = GetWalkLoggerOrNull(_configurationManager, user, workflow.WorkflowName,
                    () => $"(Log Correlation ID: {Guid.NewGuid()})(Portlet: {(portletId.HasValue && portletId.Value != 0 ?portletId.ToString(): "UNKNOWN")}) > ");
                
                // Runs with CancellationToken.None, so this path cannot be cancelled.
                MachineWorkflowExecution.RunResult runResult = await RootTimeMeasurement.MeasureAsync("RUN_MACHINE_WORKFLOW", measurement =>
                    execution.RunAsync(measurement, CancellationToken.None, logger));
                
                // Unlike the user-based path, a null record trinket is returned as is, without an
                // empty fallback.
                RecordTrinket recordTrinket = runResult.RecordTrinket;

                return new WorkflowRunnerResult<RecordTrinket>(recordTrinket, header.WorkflowOutputType);
            }
            catch (Exception e)
            {
                // Any failure from logger creation or the run is rethrown as a generic Exception
                // with the original as inner exception.
                throw new Exception("MachineWorkflowExecution exception.", e);
            }
        }

        /// <summary>
        /// Multi-user workflows get a fresh process identity, and the process is started on the
        /// workflow's version before the treasurer is created. Single-user workflows get null.
        /// </summary>
        private Guid? StartProcessIfNeeded(ServerSitting sitting, Engine.Model.Workflow workflow)
        {
            if (workflow.IsMultiUser)
            {
                Guid processIdentity = Guid.NewGuid();
                _processService.Start(sitting, workflow.Version, processIdentity);
                return processIdentity;
            }
            return null;
        }

        /// <summary>
        /// Static so other callers can share the same switch. Returns null when "enableWalkLogging"
        /// is off, otherwise a new disk logger for the user and workflow name.
        /// </summary>
        public static IWalkLogger? GetWalkLoggerOrNull(IConfigurationManager manager, ServerUser user, string workflowName, Func<string>? additionalInfo)
        {
            if (!manager.GetBoolSetting("enableWalkLogging"))
            {
                return null;
            }

            return new ServerDiskWalkLogger(manager, user, workflowName, additionalInfo);
        }

        /// <summary>
        /// Runs synchronously. It returns the published header's version for the given identifier,
        /// or Guid.Empty when nothing is published.
        /// </summary>
        public Guid GetActiveVersionOrEmptyAsync(Guid workflowServerObjectOrVersionId)
        {
            return _workflowService.GetPublishedWorkflowHeaderOrNull(workflowServerObjectOrVersionId)?.Version ?? Guid.Empty;
        }

        #endregion
    }
}
