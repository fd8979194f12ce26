/*
 * Serves the runtime side of the flow server API: each public method resolves the caller or the
 * target object, delegates the work to an injected service or data source, and wraps the outcome
 * in a FlowServerResponse. Many of them do their work synchronously and hand back an already
 * completed task. Some exceptions from workflow connectors and treasure storage are turned into
 * ServerFailure responses, and any other exception propagates. The only mutable state shared
 * between calls is a concurrent dictionary that lets a handover outlasting one request be
 * collected by later calls with the same handover id. PickUpExecution serializes reservations of
 * one handover through a named system semaphore.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.Suitcases;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Framework;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    public partial class RuntimeServer : IRuntimeServer<ServerSitting>, ISuitcaseRuntimeServer<ServerSitting>, IFlowServerGateway
    {
        private readonly IServerConfiguration _serverConfiguration;
        private readonly NoneStatics _noneStatics;
        private readonly IProcessService _processService;
        private readonly IWorkflowService _workflowService;
        private readonly SuitcaseService _suitcaseService;
        private readonly ExecutionService _executionService;
        private readonly IEventRegistrerService _eventRegistrerService;
        private readonly IUserService _userService;
        private readonly IApplicationPackageConnectorService _applicationPackageConnectorService;
        private readonly IBasicAdminService _basicAdminService;
        private readonly IConnectorTaskService _connectorTaskService;
        private readonly HelpService _helpService;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IPackingKit _packingKit;
        private readonly ISessionSource _sessionSource;
        private readonly IUserSource _userSource;
        private readonly SuitcaseStorageManager _suitcaseStorageManager;
        private readonly ITaskCounterSource _taskCounterSource;
        private readonly GlobalAppPackageCacheResolver _globalAppPackageCacheResolver;
        private readonly IConfigurationManager _configurationManager;
        private readonly IUpgradeCompanionService _upgradeCompanionService;
        private readonly ILoggingService _loggingService;

        /// <summary>
        /// Keyed by handover id; Left holds the still running relinquish task, Right holds its
        /// finished response once the task has stored it, and an entry is removed when a caller
        /// receives the result.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Either<Task<FlowServerResponse<string>>, FlowServerResponse<string>>>
            _nonReturnedHandoverExecutions =
                new ConcurrentDictionary<Guid, Either<Task<FlowServerResponse<string>>, FlowServerResponse<string>>>();

        /// <summary>
        /// Stores each injected collaborator as it is given, with no checks, so the object is ready
        /// as soon as construction returns.
        /// </summary>
        public RuntimeServer(IServerConfiguration serverConfiguration, NoneStatics noneStatics,
            IEventRegistrerService eventRegistrerService, IUserService userService,
            IApplicationPackageConnectorService applicationPackageConnectorService,
            IBasicAdminService basicAdminService, IConnectorTaskService connectorTaskService,
            ExecutionService executionService, IProcessService processService,
            IWorkflowService workflowService, SuitcaseService suitcaseService, HelpService helpService, ILoggingService loggingService,
            IFlowServerObjectSource flowServerObjectSource, IPackingKit packingKit,
            ISessionSource sessionSource, IUserSource userSource,
            SuitcaseStorageManager suitcaseStorageManager, ITaskCounterSource taskCounterSource,
            GlobalAppPackageCacheResolver globalAppPackageCacheResolver,
            IConfigurationManager configurationManager, IUpgradeCompanionService upgradeCompanionService)
        {
            _serverConfiguration = serverConfiguration;
            _noneStatics = noneStatics;
            _processService = processService;
            _workflowService = workflowService;
            _suitcaseService = suitcaseService;
            _eventRegistrerService = eventRegistrerService;
            _userService = userService;
            _executionService = executionService;
            _applicationPackageConnectorService = applicationPackageConnectorService;
            _basicAdminService = basicAdminService;
            _connectorTaskService = connectorTaskService;
            _helpService = helpService;
            _loggingService = loggingService;
            _flowServerObjectSource = flowServerObjectSource;
            _packingKit = packingKit;
            _sessionSource = sessionSource;
            _userSource = userSource;
            _suitcaseStorageManager = suitcaseStorageManager;
            _taskCounterSource = taskCounterSource;
            _globalAppPackageCacheResolver = globalAppPackageCacheResolver;
            _upgradeCompanionService = upgradeCompanionService;
            _configurationManager = configurationManager;
        }

        /// <summary>
        /// The menu list is built synchronously for the sitting and returned as a completed task.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedMenuConfiguration>>> GetMenuConfigurationList(
            ServerSitting sitting)
        {
            return Task.FromResult(
                new FlowServerResponse<IEnumerable<SharedMenuConfiguration>>(_workflowService.GetMenuList(sitting)));
        }

        /// <summary>
        /// The serialized data is wrapped in PackedContent, which is then returned as the response
        /// through an implicit conversion rather than an explicit constructor call.
        /// </summary>
        public async Task<FlowServerResponse<PackedContent>> GetSerializedWorkflow(ServerSitting sitting, Guid version)
        {
            var data = await _workflowService.GetSerializedWorkflow(version);
            return new PackedContent(data);
        }

        public async Task<FlowServerResponse<PackedContent>> GetSerializedTasks(ServerSitting sitting, Guid version)
        {
            var data = await _workflowService.GetSerializedTasks(version);
            return new PackedContent(data);
        }

        private string GenerateConnectorTaskExecutingText()
        {
            return "Executing connector task";
        }

        public Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetAvailableExecutions(
            ServerSitting sitting, bool withArchive)
        {
            // The user comes from the session login, and the roles are looked up for that user
            // before the executions are filtered by both.
            var user = _userService.Get(sitting.Session.Login);
            var roles = _userService.GetAllRoles(user);
            // The server setting AllowReopeningOfInboxTasks is passed through, so whether inbox
            // tasks can be reopened is decided here, once for every caller.
            var executions = _executionService.GetAvailableExecutions(user, roles,
                _serverConfiguration.AllowReopeningOfInboxTasks, withArchive);

            return Task.FromResult(
                new FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>(
                    new SharedArchivableQueryResult<SharedExecutionInfo>
                    {
                        QueryResult = executions, TotalCount = executions.Count
                    }
                )
            );
        }

        public Task<FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>> GetExecutionGroupStatus(
            ServerSitting sitting, Guid groupKey)
        {
            // Group status is looked up by group key alone; the sitting plays no part in filtering
            // it.
            var groupExecutions = _executionService.GetExecutionGroupStatus(groupKey);

            return Task.FromResult(
                new FlowServerResponse<SharedArchivableQueryResult<SharedExecutionInfo>>(
                    new SharedArchivableQueryResult<SharedExecutionInfo>
                    {
                        QueryResult = groupExecutions, TotalCount = groupExecutions.Count
                    }
                )
            );
        }

        public async Task<FlowServerResponse<PackedContent>> JoinExecutionTracks(ServerSitting sitting, Guid groupKey,
            Guid receivingExecutionIdentity)
        {
            // The join succeeds only when the service returns a packed handover; an empty result
            // means the other tracks of the group have not all arrived yet.
            var executionIdentityAndMaybeHandover = await _executionService.TryJoinExecutions(groupKey, receivingExecutionIdentity, _workflowService);

            if (executionIdentityAndMaybeHandover.TryGetValue(out var packedHandover))
            {
                return new FlowServerResponse<PackedContent>(new PackedContent(packedHandover));
            }

            // A caller that gets NotReadyToJoin is expected to try again later with the same group
            // key and receiving identity.
            return new FlowServerResponse<PackedContent>(ServerFailure.NotReadyToJoin());
        }

        public async Task<FlowServerResponse<PackedContent>> PickUpExecution(ServerSitting sitting,
            Guid handoverIdentity)
        {
            // The semaphore is named after the handover id with the Global prefix, so every caller
            // on the machine that picks up the same handover shares it; an existing one is opened,
            // otherwise one is created with one free slot.
            var semaphore = Semaphore.TryOpenExisting($"Global\\{handoverIdentity}", out var preexistingSemaphore) ? preexistingSemaphore : new Semaphore(1, 1, $"Global\\{handoverIdentity}");
            var user = _userService.Get(sitting.Session.Login);
            try
            {
                // WaitOne blocks the thread until the slot is free, so two callers reserving the
                // same handover run one after the other and only one reservation can succeed.
                semaphore.WaitOne();
                var packedHandover = await _executionService.TryReserveExecution(user, handoverIdentity);

                // When TryReserveExecution yields nothing, another caller already holds the
                // execution, which the response reports as ExecutionAlreadyPickedUp.
                return packedHandover.TryGetValue(out var handover)
                ? new FlowServerResponse<PackedContent>(new PackedContent(handover))
                : new FlowServerResponse<PackedContent>(ServerFailure.ExecutionAlreadyPickedUp());
            }
            finally
            {
                // Releasing in finally frees the slot even when the reservation throws, so later
                // pick-ups of the same handover do not block forever.
                semaphore.Release();
            }
        }

        /// <summary>
        /// Upper bound on how long a single handover call waits for the relinquish task before
        /// answering "NotReady".
        /// </summary>
        private static readonly TimeSpan HandoverExecutionTimeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// With no handover id the execution is relinquished inside this one request; with an id
        /// the call takes the pollable path, where a slow relinquish can span several requests.
        /// </summary>
        public async Task<FlowServerResponse<string>> HandoverExecutionAsync(ServerSitting sitting, Guid processId, Guid? handoverId, bool isFirstCall, SharedHandover handover)
        {
            var user = _userService.Get(sitting.Session.Login);

            if (handoverId == null)
            {
                return await RelinquishExecutionAsync(sitting, user, processId, handover).ConfigureAwait(false);
            }

            return await HandoverExecutionAsyncNew(sitting, user, processId, handoverId.Value, isFirstCall, handover);

        }

        /// <summary>
        /// This is a "hack". For a fuller explation see comment in Project Window HandoverExecution.
        /// </summary>
        private async Task<FlowServerResponse<string>> HandoverExecutionAsyncNew(ServerSitting sitting, ServerUser user, Guid processId, Guid handoverId, bool isFirstCall, SharedHandover handover)
        {
            // A known id means this is a repeat call for a handover that is running or has
            // finished, so the existing task or response is used and no second relinquish starts.
            if (_nonReturnedHandoverExecutions.TryGetValue(handoverId, out var taskOrResponse))
            {
                return await GetHandoverExecutionResponseWithTimeout(handoverId, taskOrResponse);
            }
            // An unknown id on a call that is not the first means the result was already collected
            // or never started, so the state is reported as invalid rather than starting work.
            if (isFirstCall == false)
            {
                return new FlowServerVoidResponse(ServerFailure.ProcessNotFoundFailure("Invalid state. Please try again."));
            }

            /*
            The purpose with the Run() is to be able to do a 
            Provide a task early that later can be polled for with separate calls. 
            This is needed since we've discovered that the (for some reason) higher up application does not wait forever for return from the REST method. 
            That failure leads to the error: "Internal server error - It failed to send any data back to the client", which is pointless to present to the end user when the executuion that caused the error is actually handed off perfectly.
            We can not fix the return from the sending app, because we do not know what this Flow server is used for and some apps may rely on the current behaviour.
              */
            var returningTask = Task.Run(async () =>
            {
                // The user was resolved before Task.Run, so the background work does not depend on
                // the request still being in progress.
                var handoverResponse = await RelinquishExecutionAsync(sitting, user, processId, handover);
                Either<Task<FlowServerResponse<string>>, FlowServerResponse<string>> completedResponse = new Either<Task<FlowServerResponse<string>>, FlowServerResponse<string>>(handoverResponse);
                // On completion the entry is replaced by the finished response, so a later poll
                // returns it at once instead of waiting on the task.
                _nonReturnedHandoverExecutions.AddOrUpdate(handoverId, completedResponse, (guid, either) =>
                {
                    return completedResponse;
                });
                return handoverResponse;

            });
            // TryAdd fails if the task already finished and stored its Right entry first; the
            // completed response is then kept, which is the wanted outcome.
            _nonReturnedHandoverExecutions.TryAdd(handoverId, new Either<Task<FlowServerResponse<string>>, FlowServerResponse<string>>(returningTask));
            // Example: a relinquish taking 90 seconds makes this first call return "NotReady"
            // after 60 seconds; the client calls again with isFirstCall false, waits about 30 more
            // seconds and receives the real result.
            return await GetHandoverExecutionResponseWithTimeout(handoverId, returningTask);
        }

        private async Task<FlowServerResponse<string>> GetHandoverExecutionResponseWithTimeout(Guid handoverId, Either<Task<FlowServerResponse<string>>, FlowServerResponse<string>> taskOrResponse)
        {
            // A Left value means the relinquish may still be running; the entry seen here can be
            // older than the dictionary, so a task that has since finished is still awaited and
            // returns immediately.
            if (taskOrResponse.Left().TryGetValue(out var ongoingTask))
            {
                //If further calls are about more than HandoverExecutionTimeout, be sure that HandoverExecution already has returned.
                if (await Task.WhenAny(ongoingTask, Task.Delay(HandoverExecutionTimeout)) == ongoingTask)
                {
                    // Removing the entry before returning the result means a later call with the
                    // same id and isFirstCall false ends up in the invalid state branch.
                    _nonReturnedHandoverExecutions.TryRemove(handoverId, out _);
                    return await ongoingTask;
                }
                // "NotReady" is returned as a successful string response, and the entry stays in
                // place so the client can poll again.
                return new FlowServerResponse<string>("NotReady");
            }

            // A Right value is a response stored by the finished task and not yet picked up; it is
            // handed over once and the entry removed.
            if (taskOrResponse.Right().TryGetValue(out var response))
            {

                _nonReturnedHandoverExecutions.TryRemove(handoverId, out _);
                return response;
            }

            throw new ProgrammerSanityException("Either has left or right, this should never happen");
        }

        private async Task<FlowServerResponse<string>> RelinquishExecutionAsync(ServerSitting sitting, ServerUser user, Guid processId, SharedHandover handover)
        {
            try
            {
                // The service does the actual handover; this wrapper only translates failures into
                // responses and never retries.
                await _executionService.RelinquishExecutionAsync(sitting, user, processId, handover, _workflowService);
            }
            catch (MachineWorkflowFailureException e)
            {
                // Only connector failures get special handling; any other
                // MachineWorkflowFailureException is rethrown further down.
                if (e.Failure is WorkflowConnectorFailure wcf)
                {
                    if (wcf.Exception is ClientAuthenticationFailedException)
                    {
                        // External authentication failures get their own failure type so the
                        // client can tell them apart, with the connector name passed as an
                        // argument.
                        var flowServerFailure = ServerFailure.ConnectorExternalAuthenticationFailure(e.Message);
                        flowServerFailure.Arguments = new List<string>();

                        // Example: a step whose connector is named Crm yields the argument
                        // "name:Crm"; a blank or missing name leaves the argument list empty.
                        if (!String.IsNullOrWhiteSpace(wcf.Step?.ConnectorName))
                        {
                            flowServerFailure.Arguments.Add($"name:{wcf.Step.ConnectorName}");
                        }

                        return new FlowServerVoidResponse(flowServerFailure);
                    }
                    else if (wcf.Exception is FileNotFoundException)
                    {
                        // A missing file inside a connector is reported the same way as a missing
                        // file raised directly, using the outer exception message.
                        return new FlowServerVoidResponse(ServerFailure.FileNotFoundFailure(e
                           .Message));
                    }
                }

                // A bare throw keeps the original stack trace for failures that are not mapped.
                throw;
            }
            catch (FileNotFoundException e)
            {
                return new FlowServerVoidResponse(ServerFailure.FileNotFoundFailure(e
                   .Message));
            }

            return FlowServerVoidResponse.Okay();
        }

        public Task<FlowServerVoidResponse> FinishHandoverExecution(ServerSitting session,
            SharedHandoverFinished handoverFinished)
        {
            // Finishing the handover is delegated in full and always reported as success; any
            // exception from the service propagates.
            _executionService.FinishHandoverExecution(handoverFinished);
            return Task.FromResult(FlowServerVoidResponse.Okay());
        }

        public Task<FlowServerVoidResponse> UpdateDeviceToken(ServerSitting sitting, string deviceToken)
        {
            // The device token is stored against the sitting key, so it follows this sitting
            // rather than the user login.
            _sessionSource.UpdateSittingDeviceToken(sitting.SittingKey, deviceToken);
            return Task.FromResult(FlowServerVoidResponse.Okay());
        }

        public async Task<FlowServerResponse<SharedTreasure>> GetTreasure(ServerSitting sitting, Guid treasureId,
            Guid? processIdentity, Func<Stream, Task> writer)
        {
            // The treasurer is created for the sitting and the optional process identity, which
            // decides where the treasure is looked up.
            var treasure = new Treasure(treasureId);

            // The stream stays open only while the writer runs and is disposed once it completes,
            // so the writer must copy everything it needs before returning.
            using (var treasureReader = await _noneStatics.CreateTreasurer(sitting, processIdentity)
                .OpenTreasure(treasure).ConfigureAwait(false))
            {
                await writer(treasureReader).ConfigureAwait(false);
            }

            // The response carries only the treasure id; the content itself has already gone out
            // through the writer.
            return new FlowServerResponse<SharedTreasure>(new SharedTreasure(treasureId));
        }

        public async Task<FlowServerVoidResponse> PutTreasure(ServerSitting sitting, Guid treasureId, Guid? processIdentity,
            Func<Stream, ValueTask> writer)
        {
            try
            {
                // SaveTreasure pulls the content through the caller's writer delegate and stores
                // it under the given treasure id.
                await _noneStatics.CreateTreasurer(sitting, processIdentity).SaveTreasure(writer, treasureId)
                    .ConfigureAwait(false);
            }
            catch (ProcessNotFoundException e)
            {
                // An unknown process becomes a ProcessNotFound failure response instead of an
                // exception; other errors propagate.
                return new FlowServerVoidResponse(ServerFailure.ProcessNotFoundFailure("Process not found"));
            }

            return FlowServerVoidResponse.Okay();
        }

        public Task<FlowServerVoidResponse> ReportCheckpoint(ServerSitting sitting, SharedCheckpoint checkpoint)
        {
            // The checkpoint is stamped with local server time and attributed to the user resolved
            // from the session login.
            var fsCheckpoint = new ServerCheckpoint()
            {
                Text = checkpoint.DetailText, Title = checkpoint.Title, User = _userService.Get(sitting.Session.Login),
                Reported = DateTime.Now
            };
            // Saving goes through a static CheckpointService rather than an injected dependency.
            CheckpointService.SaveCheckpoint(fsCheckpoint);
            return Task.FromResult(FlowServerVoidResponse.Okay());
        }

        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(
            ServerSitting sitting)

        {
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedRoleTree>>(
                _basicAdminService.GetAllRoleTrees()));
        }

        public Task<FlowServerVoidResponse> StartProcess(ServerSitting sitting,
            Guid workflowVersion, Guid processIdentity)
        {
            // Starting is delegated in full; the call answers with an empty success response
            // whatever the service decides.
            _processService.Start(sitting, workflowVersion, processIdentity);

            return Task.FromResult(new FlowServerVoidResponse());
        }

        public Task<FlowServerVoidResponse> SetUserOptions(ServerSitting session, string login,
            SharedUserOptions options)
        {
            // Options are saved for the login passed as an argument, which may differ from the
            // login of the session.
            _userSource.SaveUserOptions(login, options);
            return Task.FromResult(new FlowServerVoidResponse());
        }

        public Task<FlowServerVoidResponse> RegisterLogPoint(ServerSitting session, Guid workflowIdentifier,
            SharedLogPoint logPoint)
        {
            // The workflow name comes from the stored object's title; if the object or title is
            // missing, the log point is dropped and the call still succeeds.
            var workflowName = WorkflowNameOrNull(_flowServerObjectSource.GetFlowServerObjectOrNull(workflowIdentifier));

            if (workflowName != null)
            {
                // The resolved server-side name overwrites whatever name the client sent in the
                // log point.
                logPoint.WorkflowName = workflowName;
                _eventRegistrerService.RegisterEvent_LogPoint(logPoint);
            }

            return Task.FromResult(new FlowServerVoidResponse());
        }

        public Task<FlowServerVoidResponse> RegisterStartWorkflowEvent(ServerSitting session,
            Guid workflowIdentifier,
            SharedWorkflowEvent workflowEvent)
        {
            // As with log points, an unresolved workflow name means nothing is recorded, while the
            // client still gets a success response.
            string workflowName =
                WorkflowNameOrNull(_flowServerObjectSource.GetFlowServerObjectOrNull(workflowIdentifier));

            if (workflowName != null)
            {
                workflowEvent.WorkflowName = workflowName;
                _eventRegistrerService.RegisterEvent_StartWorkflow(workflowEvent, workflowIdentifier);
            }

            return Task.FromResult(new FlowServerVoidResponse());
        }

        public async Task<FlowServerVoidResponse> RegisterEndWorkflowEvent(ServerSitting session,
            Guid workflowIdentifier,
            SharedWorkflowEvent workflowEvent)
        {
            // The resolved object is kept because the end event registration needs both the object
            // and its name.
            var wfVersionServerFlaowObject = _flowServerObjectSource.GetFlowServerObjectOrNull(workflowIdentifier);
            string workflowName = WorkflowNameOrNull(wfVersionServerFlaowObject);

            // A null event is skipped as well, so a client may end a workflow without sending
            // event data.
            if (workflowName != null && workflowEvent != null)
            {
                workflowEvent.WorkflowName = workflowName;
                // Unlike the start event, registering the end event is awaited, so its failures
                // surface to this caller.
                await _eventRegistrerService.RegisterEndWorkflowEvent(workflowIdentifier, workflowEvent, wfVersionServerFlaowObject);
            }

            return new FlowServerVoidResponse();
        }

        public Task<FlowServerResponse<IEnumerable<SharedSuitcase>>> GetSuitcases(
            ServerSitting sitting)
        {
            return Task.FromResult(
                new FlowServerResponse<IEnumerable<SharedSuitcase>>(_suitcaseService.GetSuitcases(sitting)));
        }

        public async Task<FlowServerResponse<SharedSuitcaseInstance>> PackSuitcaseAsync(
            ServerSitting sitting, Guid suitcaseIdentifier, IEnumerable<SharedExternalCredential> externalCredentials, IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfos, bool allowSQLiteTables,
            string accessToken)
        {
            // Packing may run connector steps, which is why connector authentication failures are
            // caught around this call.
            try
            {
                return new FlowServerResponse<SharedSuitcaseInstance>(await _suitcaseService
                    .PackSuitcaseAsync(sitting, suitcaseIdentifier, externalCredentials, connectorAuthenticationInfos,
                        allowSQLiteTables, accessToken).ConfigureAwait(false));
            }
            catch (MachineWorkflowFailureException e)
            {
                // Only authentication failures are mapped here; a missing file or any other
                // failure is rethrown.
                if (e.Failure is WorkflowConnectorFailure wcf)
                {
                    if (wcf.Exception is ClientAuthenticationFailedException)
                    {
                        var flowServerFailure = ServerFailure.ConnectorExternalAuthenticationFailure(e.Message);
                        flowServerFailure.Arguments = new List<string>();

                        if (!String.IsNullOrWhiteSpace(wcf.Step?.ConnectorName))
                        {
                            flowServerFailure.Arguments.Add($"name:{wcf.Step.ConnectorName}");
                        }

                        // The failure object is returned directly and becomes the response through
                        // its conversion to FlowServerResponse.
                        return flowServerFailure;
                    }
                }

                throw;
            }
        }

        public async Task<FlowServerResponse<SharedTreasure>> GetSuitcaseTreasure(
            ServerSitting sitting, Guid suitcaseId, Guid suitcaseInstanceId, Guid treasureId, Func<Stream, Task> writer)
        {
            var treasure = new Treasure(treasureId);

            // Suitcase treasures are resolved through the storage manager by sitting key, suitcase
            // and instance instead of by process identity.
            using (var treasureReader = await _suitcaseStorageManager
                .CreateTreasurer(sitting.SittingKey, suitcaseId, suitcaseInstanceId)
                .OpenTreasure(treasure).ConfigureAwait(false))
            {
                await writer(treasureReader).ConfigureAwait(false);
            }

            return new FlowServerResponse<SharedTreasure>(new SharedTreasure(treasureId));
        }

        public Task<FlowServerResponse<string>> RequestHelp(ServerSitting session, SharedHelpRequest request)
        {
            // The help service result is cast to the string response type rather than wrapped by a
            // constructor call.
            return Task.FromResult((FlowServerResponse<string>)_helpService.RequestHelp(session, request));

        }

        public Task<FlowServerVoidResponse> DeleteHelp(ServerSitting session, Guid handoverIdentity)
        {
            // Deletes the help request for the handover identity; the session plays no part in
            // which request is removed.
            _helpService.DeleteHelpRequestByUser(handoverIdentity);
            return Task.FromResult(new FlowServerVoidResponse());
        }

        public Task<FlowServerResponse<IEnumerable<SharedPublicUserInformation>>> GetPublicUserInformation(
            ServerSitting session)
        {
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedPublicUserInformation>>(_basicAdminService
                .GetPublicUserInformation()));
        }

        public Task<FlowServerResponse<SharedWorkflowHeader>> GetLatestVersion(
            ServerSitting session, Guid workflowIdentity)
        {
            // The header returned by the workflow service is cast straight to the response type.
            return Task.FromResult(
                (FlowServerResponse<SharedWorkflowHeader>)_workflowService.GetPublishedWorkflowHeaderOrThrow(
                    workflowIdentity));
        }

        public Task<FlowServerResponse<IEnumerable<SharedExecutionSeed>>> GetSeeds(
            Guid sittingKey, string languageCode, IEnumerable<SharedExternalCredential> externalCredentials)
        {
            // Seeds are not available through this gateway; every call throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public Task<FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>>
            GetExecutionHelpRequestUpdatedProperties(ServerSitting session, IEnumerable<Guid> ids)
        {
            // Returns the updated help request properties keyed by id for the ids asked for.
            return Task.FromResult(
                new FlowServerResponse<Dictionary<Guid, SharedHelpRequestUpdatedProperties>>(
                    _helpService.GetExecutionHelpRequestUpdatedProperties(ids)));
        }

        public Task<FlowServerVoidResponse> DeleteHelpOnSessionClose(ServerSitting session, Guid handoverIdentifier)
        {
            // Used when a session closes, as a separate path from a user deleting their own help
            // request.
            _helpService.DeleteHelpRequestOnSessionClose(handoverIdentifier);
            return Task.FromResult(new FlowServerVoidResponse());
        }

        public Task<FlowServerResponse<Guid>> GetApplicationPackageIdFromWorkflowVersion(ServerSitting sitting,
            Guid workflowVersion)
        {
            // Looks up which application package a workflow version belongs to.
            return Task.FromResult(
                new FlowServerResponse<Guid>(
                    _workflowService.GetApplicationPackageIdFromWorkflowVersion(workflowVersion)));
        }

        public Task<FlowServerResponse<SharedPongResult>> PingServer(ServerSitting sitting)
        {
            // Answers with an empty pong and touches no service, so it shows only that the server
            // can be reached.
            return Task.FromResult(new FlowServerResponse<SharedPongResult>(new SharedPongResult()));
        }

        private string WorkflowNameOrNull(ServerFlowObject serverObject)
        {
            // Null when the object or its title is missing; otherwise the value of the first
            // translation is used, and First throws if the title has no translations.
            return serverObject?.Metadata.GetTitleOrNull()?.Translations.First().Value;
        }

    }
}
