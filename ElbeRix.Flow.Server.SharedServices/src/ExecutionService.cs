/*
 * Manages workflow executions that are handed over between users and the server.
 * RelinquishExecutionAsync unpacks a DeliverableWorkflowExecution, may first run its machine
 * sequence headlessly, and then stores it as a packed file plus a ServerExecutionInfo row with its
 * roles, sends notifications and registers monitoring. Users later list executions, reserve them,
 * finish them or join a group's results. Every read and write of execution state goes through
 * _executionSource, and the status moves between Available, Reserved, Waiting, Rejected and Done.
 * Workflow headers are looked up on each use and cached per identity and version.
 */
#pragma warning disable 618

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CacheManager.Core;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.Headless;
using ElbeRix.Flow.Server.SharedServices.PushNotifications;
using ElbeRix.Framework;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.PushService.Shared.Enums.v1_0;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Holds no state of its own beyond the injected services and the header cache, so one instance
    /// serves all users and sittings.
    /// </summary>
    public class ExecutionService
    {
        private readonly IWorkflowService _workflowService;
        private readonly IConfigurationManager _configurationManager;
        private readonly NoneStatics _noneStatics;
        private readonly IExecutionSource _executionSource;
        private readonly IHelpRequestSource _helpRequestSource;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IMonitoredApplicationSource _monitoredApplicationSource;
        private readonly ISessionSource _sessionSource;
        private readonly IEventRegistrerService _eventRegistrerService;
        private readonly IUserService _userService;
        private readonly IProcessService _processService;
        private readonly IPushNotificationService _pushNotificationService;
        private readonly IBasicAdminService _basicAdminService;
        private readonly IConnectorTaskService _connectorTaskService;
        private readonly IApplicationPackageConnectorService _applicationPackageConnectorService;
        
        /// <summary>
        /// Holds workflow headers under keys of the form "identity_version", which only
        /// GetWorkflowHeader reads and fills.
        /// </summary>
        private readonly ICacheManager<SharedWorkflowHeader> _sharedWorkFlowHeaderCache;
        /// <summary>
        /// Passed on to every HeadlessContextCreator built for a machine sequence run.
        /// </summary>
        private readonly GlobalAppPackageCacheResolver _globalAppPackageCacheResolver;

        public ExecutionService(
            IConfigurationManager configurationManager,
            NoneStatics noneStatics,
            IExecutionSource executionSource,
            IHelpRequestSource helpRequestSource,
            IFlowServerObjectSource flowServerObjectSource,
            IMonitoredApplicationSource monitoredApplicationSource,
            ISessionSource sessionSource,
            IPushNotificationService pushNotificationService,
            IBasicAdminService basicAdminService,
            IEventRegistrerService eventRegistrerService,
            IWorkflowService workflowService,
            IUserService userService,
            IProcessService processService,
            IConnectorTaskService connectorTaskService,
            IApplicationPackageConnectorService applicationPackageConnectorService,
            ICacheManager<SharedWorkflowHeader> sharedWorkFlowHeaderCache,
            GlobalAppPackageCacheResolver globalAppPackageCacheResolver)
        {
            _configurationManager = configurationManager;
            _noneStatics = noneStatics;
            _executionSource = executionSource;
            _helpRequestSource = helpRequestSource;
            _flowServerObjectSource = flowServerObjectSource;
            _monitoredApplicationSource = monitoredApplicationSource;
            _sessionSource = sessionSource;
            _basicAdminService = basicAdminService;
            _eventRegistrerService = eventRegistrerService;
            _userService = userService;
            _processService = processService;
            _pushNotificationService = pushNotificationService;
            _workflowService = workflowService;
            _connectorTaskService = connectorTaskService;
            _applicationPackageConnectorService = applicationPackageConnectorService;
            _sharedWorkFlowHeaderCache = sharedWorkFlowHeaderCache;
            _globalAppPackageCacheResolver = globalAppPackageCacheResolver;
        }

        /// <summary>
        /// Joins three queries in order: executions pegged to the user's login, executions open to
        /// the given roles and, if asked, ongoing ones reserved by this user. Concat does no
        /// de-duplication, so an execution returned by more than one query is listed once per
        /// query. Each item is mapped without group push data or roles, and each mapping looks up a
        /// workflow header.
        /// </summary>
        public IReadOnlyCollection<SharedExecutionInfo> GetAvailableExecutions(ServerUser user, IEnumerable<string> roles, bool includeOngoing, bool withArchive)
        {
            var pegged = _executionSource.GetAvailableByPeggedUser(user.Login, withArchive);
            var notPegged = _executionSource.GetAvailableByRoles(roles, withArchive);
            var available = pegged.Concat(notPegged);
            if (includeOngoing)
            {
                available = available.Concat(_executionSource.GetOngoingByReservingUser(user.Login, withArchive));
            }

            return available.Select(ToSharedExecutionInfo).ToList();
        }

        /// <summary>
        /// Returns every execution in the group, in whatever status, with no check of the caller.
        /// </summary>
        public IReadOnlyCollection<SharedExecutionInfo> GetExecutionGroupStatus(Guid key)
        {
            return _executionSource.GetByGroupKey(key, true).Select(ToSharedExecutionInfo).ToList();
        }

        /// <summary>
        /// Joins only when every other member of the group is Waiting, Rejected or Done; the
        /// receiving execution itself is exempt. For example, with A receiving, B Waiting and C
        /// Done, only B's trinkets are joined, while a Reserved member makes the method return no
        /// value. Rejected members pass the filter below, so their trinkets are joined as well.
        /// </summary>
        public async ValueTask<IMaybe<string>> TryJoinExecutions(Guid executionGroupKey, Guid receivingExecutionIdentity, IWorkflowSupplier workflowSupplier)
        {
            var executions = _executionSource.GetByGroupKey(executionGroupKey, true);
            if (!executions.All(e => e.ExecutionIdentity == receivingExecutionIdentity || e.Status == SharedExecutionStatus.Waiting || e.Status == SharedExecutionStatus.Rejected || e.Status == SharedExecutionStatus.Done))
            {
                return Actually.No<string>();
            }

            // Reads each remaining member's serialized file, unpacks it with a fresh packing
            // context that carries the workflow supplier, and collects its Trinkets into one
            // JoinedTrinketSpace, which is then packed back into a string.
            var result = new JoinedWorkflowExecution(new JoinedTrinketSpace((await (await executions.Where(e => e.ExecutionIdentity != receivingExecutionIdentity && e.Status != SharedExecutionStatus.Done)
                    .Select(e => e.FileName).SelectAsyncValue(f => _executionSource.GetSerializedExecution(f)))
                .SelectAsync(async d => await _noneStatics.CreatePackingContext().Push(workflowSupplier).ReadAndUnpack<DeliverableWorkflowExecution>(d))).Select(d => d.Trinkets)
                ));
            return Actually.Yes(await _noneStatics.PackingKit.PackAndWrite(result));
        }

        /// <summary>
        /// Fails when the handover does not exist or is reserved by another login; reserving again
        /// by the same user succeeds.
        /// </summary>
        public async ValueTask<IMaybe<string>> TryReserveExecution(ServerUser user, Guid handoverIdentity)
        {
            var execution = _executionSource.GetHandoverExecutionOrNull(handoverIdentity);
            if (execution == null || execution.ReservedBy != null && execution.ReservedBy != user.Login)
            {
                return Actually.No<string>();
            }

            // A first reservation stamps the pickup time now; a re-reservation of an already
            // Reserved execution keeps the original pickup date.
            var pickupTime = execution.Status == SharedExecutionStatus.Available ? DateTime.Now : execution.PickUpDate;

            execution.ReservedBy = user.Login;
            execution.Status = SharedExecutionStatus.Reserved;
            execution.PickUpDate = pickupTime;

            // The reservation is saved before the file is read, so it stays saved even when the
            // read returns nothing.
            _executionSource.UpdateHandover(execution);
            return (await _executionSource.GetSerializedExecution(execution.FileName)).ToMaybeIfNotEmpty();
        }

        /// <summary>
        /// Runs the automated part of a handed-over execution on the server, then relinquishes any
        /// executions it spawned. Treasures written during the run are tracked through the lazily
        /// created ObservableTreasurer. They are deleted afterwards unless the run spawned
        /// executions.
        /// </summary>
        private async Task RunMachineSequenceAsync(DeliverableWorkflowExecution deliverable, IEnumerable<SharedExternalCredential> credentials, IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfos, ServerUser user, ServerSitting sitting, Guid processIdentity, IWorkflowSupplier workflowSupplier,
            string accessToken)
        {
            // Stays null until the headless context first calls the factory below; later calls
            // return the same instance, so all written treasures are recorded in one place.
            ObservableTreasurer observable = null;
            MachineWorkflowExecution execution = null;
            var headlessContext = new HeadlessContextCreator(_noneStatics, _workflowService, _basicAdminService, _eventRegistrerService, _userService, _applicationPackageConnectorService, _connectorTaskService, sitting, credentials, connectorAuthenticationInfos, false, false, accessToken, t =>
            observable ?? (observable = new ObservableTreasurer(t)), _globalAppPackageCacheResolver);

            var dispatcher = new HeadlessParallelTrackDispatcher();
            // The forwarder collects executions spawned on parallel tracks so they can be
            // relinquished after the run instead of being handled inline.
            var forwarder = new SpawnedExecutionForwarder(deliverable.ExecutionIdentity, dispatcher, deliverable.ProcessIdentity, deliverable.ExecutionGroupKey);

            // Sits outside the try block, so a failure here skips the treasure cleanup in the
            // finally block.
            execution = await deliverable.ContinueMachineExecution(headlessContext, workflowSupplier, forwarder);

            try
            {
                // The logger may be null, as the OrNull name of the lookup says; the log prefix
                // carries a fresh correlation GUID on each call of the lambda.
                var logger = WorkflowRunnerService.GetWalkLoggerOrNull(_configurationManager, user, deliverable.Workflow.WorkflowName, () => $"(Log Correlation ID: {Guid.NewGuid()}) >");
                await RootTimeMeasurement.MeasureAsync("RUN_MACHINE_WORKFLOW", measurement => execution.RunAsync(measurement, CancellationToken.None, logger));
            }
            finally
            {
                // Cleanup runs whether the run succeeded or threw. Deletion errors are swallowed
                // so that one failed delete neither stops the others nor hides the run's own
                // exception.
                if (!forwarder.HasSpawnedExecutions() && observable != null)
                {
                    foreach (var treasure in  observable.WrittenTreasures)
                    {
                        try
                        {
                            await observable.DeleteTreasure(treasure);
                        }
                        catch { }
                    }
                }
            }
            // Reached only when the run completed without throwing. Each spawned execution goes
            // through the full relinquish path with no credentials, no connector authentication
            // and alreadyStartedLocally false; this can in turn run further machine sequences.
            foreach (var spawnedExecution in forwarder.SpawnedExecutions)
            {
                var spawnedDeliverable = spawnedExecution.ToDeliverable(deliverable.ParallelExecutionStack, await deliverable.Workflow.ResolvePublicProperties(spawnedExecution.Trinkets));
                await RelinquishExecutionAsync(sitting, user, processIdentity, spawnedDeliverable, workflowSupplier, Enumerable.Empty<SharedExternalCredential>(),Enumerable.Empty<SharedConnectorAuthenticationInfo>(), false, accessToken)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Entry point for a handover sent by a client. If a help request for the handover is
        /// Completed, its stored deliverable replaces the one in the handover. Any help request
        /// found is then marked Done or Failed by the outcome and saved in the finally block, even
        /// when it was not Completed.
        /// </summary>
        public async Task RelinquishExecutionAsync(ServerSitting sitting, ServerUser fromUser, Guid processIdentity,
            SharedHandover handover, IWorkflowSupplier workflowSupplier)
        {
            var packingContext = _noneStatics.CreatePackingContext(sitting, processIdentity).Push(workflowSupplier);

            var deliverableExecution = await packingContext.ReadAndUnpack<DeliverableWorkflowExecution>(handover.DeliverableExecution.Data);

            var helpRequest = _helpRequestSource.GetHelpRequest(deliverableExecution.HandoverIdentity);
            if (helpRequest != null && helpRequest.Status == SharedHelpRequestStatus.Completed)
            {
                deliverableExecution = await packingContext.ReadAndUnpack<DeliverableWorkflowExecution>(helpRequest.DeliverableExecution);
            }

            try
            {
                await RelinquishExecutionAsync(sitting, fromUser, processIdentity, deliverableExecution,
                        workflowSupplier, handover.AdditionalCredentials, handover.ConnectorAuthenticationInfos, handover.AlreadyStartedLocally,
                        handover.AccessToken ?? string.Empty)
                    .ConfigureAwait(false);

                if (helpRequest != null)
                {
                    helpRequest.Status = SharedHelpRequestStatus.Done;
                }
            }
            catch (Exception)
            {
                if (helpRequest != null)
                {
                    helpRequest.Status = SharedHelpRequestStatus.Failed;
                }
                // Rethrows the original exception after marking the help request, so callers still
                // see the failure.
                throw;
            }
            finally
            {
                if (helpRequest != null)
                {
                    _helpRequestSource.SaveHelpRequest(helpRequest);
                }
            }
        }

        /// <summary>
        /// Stores an execution handed over at a step. The received-execution row makes the machine
        /// sequence run at most once per execution identity. A machine handover inserts the row
        /// with HasCompletedMachineSequence false, runs the sequence, and only then sets the flag
        /// to true. If the run throws, the flag stays false and a later relinquish of the same
        /// execution runs it again.
        /// </summary>
        public async Task RelinquishExecutionAsync(ServerSitting sitting, ServerUser fromUser, Guid processIdentity,
            DeliverableWorkflowExecution deliverableExecution, IWorkflowSupplier workflowSupplier,
            IEnumerable<SharedExternalCredential> credentials, IEnumerable<SharedConnectorAuthenticationInfo> connectorAuthenticationInfos, bool alreadyStartedLocally, string accessToken)
        {
            // A row that already exists means this execution identity was relinquished before,
            // possibly with its machine sequence already done.
            var receivedExecution = _executionSource.GetReceivedExecutionOrNull(deliverableExecution.ExecutionIdentity);
            var hasRunMachineWorkflow = false;
            if (receivedExecution != null)
            {
                hasRunMachineWorkflow = receivedExecution.HasCompletedMachineSequence;
            }

            // When the step does not hand over to a machine, no received-execution row is created
            // and no sequence runs.
            var handoverToMachine = deliverableExecution.HandoverStepInstance.HandoverStep.HandoverToMachine;
            if (handoverToMachine && receivedExecution == null)
            {
                var newReceivedExecution = new ServerReceivedExecution { HandoverIdentity = deliverableExecution.HandoverIdentity, ExecutionIdentity = deliverableExecution.ExecutionIdentity, HasCompletedMachineSequence = false };
                _executionSource.InsertReceivedExecution(newReceivedExecution);
            }
            if (handoverToMachine && !hasRunMachineWorkflow)
            {
                await RunMachineSequenceAsync(deliverableExecution, credentials, connectorAuthenticationInfos, fromUser, sitting, processIdentity, workflowSupplier, accessToken)
                    .ConfigureAwait(false);
                _executionSource.UpdateReceivedExecution(new ServerReceivedExecution { HandoverIdentity = deliverableExecution.HandoverIdentity, ExecutionIdentity = deliverableExecution.ExecutionIdentity, HasCompletedMachineSequence = true });
            }

            // The first step connected to the handover step decides what is stored. A PickupStep
            // makes the execution Available to users, and a JoinStep makes it Waiting for its
            // group. Any other step, or none, returns without storing anything, even after a
            // machine sequence has run.
            var rejectStep = deliverableExecution.HandoverStepInstance.Step.ConnectedSteps.FirstOrDefault();
            var isPickup = rejectStep is PickupStep;
            var isJoin = rejectStep is JoinStep;
            if (!(isPickup || isJoin))
            {
                return;
            }
            if (!string.IsNullOrEmpty(deliverableExecution.PeggedUser))
            {
                _userService.Get(deliverableExecution.PeggedUser);
            }
            var status = isPickup ? SharedExecutionStatus.Available : SharedExecutionStatus.Waiting;
            // The deliverable is packed and written to storage first, so the row inserted below
            // can refer to it by file name.
            var workFlowFile = await _noneStatics.PackingKit.PackAndWrite(deliverableExecution);
            var executionFilename = await _executionSource.SaveSerializedExecution(workFlowFile);
            // The pegged login is upper-cased here, so later comparisons against upper-cased
            // logins in SendNotificationIfNeeded match it. The row starts unreserved and has no
            // pickup date.
            var serverExecutionInformation = new ServerExecutionInfo()
            {
                HandoverIdentity = deliverableExecution.HandoverIdentity,
                ExecutionIdentity = deliverableExecution.ExecutionIdentity,
                ExecutionGroupKey = deliverableExecution.ExecutionGroupKey,
                WorkflowIdentity = deliverableExecution.WorkflowIdentity,
                ProcessIdentity = deliverableExecution.ProcessIdentity,
                CalculatedProcessIdentity = await _processService.GetCalculatedProcessId(deliverableExecution.WorkflowIdentity, deliverableExecution.ProcessIdentity, deliverableExecution.Trinkets),
                Status = status,
                WorkflowVersion = deliverableExecution.WorkflowVersion,
                PackedPublicProperties = await _noneStatics.PackingKit.PackAndWrite(await deliverableExecution.PublicProperties.ToTrinketDictionary()),
                LastUser = fromUser.Login,
                LastUserFullName = fromUser.FullName,
                Title = deliverableExecution.Title,
                TaskName = await deliverableExecution.GetMultilanguageTaskName(),
                CreationDate = DateTime.Now,
                ReservedBy = null,
                PeggedUser = deliverableExecution.PeggedUser?.ToUpper(),
                FileName = executionFilename,
            };
            _executionSource.InsertHandover(serverExecutionInformation);
            // The roles are stored separately under the handover identity; GetAvailableExecutions
            // relies on them for role-based listing.
            _executionSource.InsertHandoverRoles(serverExecutionInformation.HandoverIdentity, deliverableExecution.Roles);

            // Notifies only after the row exists, because the notification reads the packed public
            // properties from that row.
            await SendNotificationIfNeeded(sitting, fromUser, serverExecutionInformation, await deliverableExecution.GetMultilanguagePushNotificationText(), deliverableExecution.HandoverStepInstance.HandoverStep.SendGroupPushNotifications, deliverableExecution.Roles);

            var workflowFlowServerObject = _flowServerObjectSource.GetFlowServerObjectOrNull(deliverableExecution.WorkflowIdentity);
            // A missing server object or missing metadata counts as not monitored, because the
            // null-conditional chain yields null, which is not true.
            if (workflowFlowServerObject?.Metadata?.GetShouldParticipateInMonitoring() == true)
            {
                var postTrinketIEnum = await deliverableExecution.PublicProperties.ToNamedTrinkets();
                // Keyed by the calculated process identity. Each public property is turned into
                // its string form, and the end time is left null.
                _monitoredApplicationSource.RegisterOrUpdateInstance(workflowFlowServerObject.Identifier, new SharedMonitoringApplicationInstance
                {
                    StartTime = deliverableExecution.FindStartTime(),
                    InstanceIdenfier = serverExecutionInformation.CalculatedProcessIdentity,
                    EndTimeOrNull = null,
                    PublicProperties = postTrinketIEnum.ToDictionary(t => t.Name, t => t.Trinket.ToString())
                });
            }
        }

        /// <summary>
        /// Called when a user finishes a handover. An unknown handover is ignored, and one with no
        /// group key is marked Done at once. In a group, all members finish together. If every
        /// other member is Waiting or Rejected, which is also true when there are no others, this
        /// one and the Waiting ones become Done and the Rejected ones are left untouched. Otherwise
        /// this one is set to Waiting. Example: A finishes while B is Waiting and C is Rejected, so
        /// A and B become Done. If B were Reserved, A would become Waiting.
        /// </summary>
        public void FinishHandoverExecution(SharedHandoverFinished handoverFinished)
        {
            var finishedHandover = _executionSource.GetHandoverExecutionOrNull(handoverFinished.HandoverIdentity);
            if (finishedHandover == null)
            {
                return;
            }
            // FinishDate is set only in memory here; it is persisted by the UpdateHandover call in
            // whichever branch runs.
            finishedHandover.FinishDate = DateTime.Now;

            if (!finishedHandover.ExecutionGroupKey.HasValue)
            {
                DoneHandover(finishedHandover);
                return;
            }

            var otherExecutions = _executionSource.GetByGroupKey(finishedHandover.ExecutionGroupKey.Value, true)
                .Where(e => e.HandoverIdentity != finishedHandover.HandoverIdentity).ToList();



            if (otherExecutions.All(e => e.Status == SharedExecutionStatus.Waiting || e.Status == SharedExecutionStatus.Rejected))
            {
                DoneHandover(finishedHandover);


                foreach (var otherExecution in otherExecutions)
                {

                    if (otherExecution.Status != SharedExecutionStatus.Rejected)
                    {
                        DoneHandover(otherExecution);
                    }
                }
            }
            else
            {
                finishedHandover.Status = SharedExecutionStatus.Waiting;
                _executionSource.UpdateHandover(finishedHandover);
            }
        }

        /// <summary>
        /// Marking Done discards the execution's payload: the packed public properties are cleared
        /// and its serialized file is deleted before the row is saved. Nothing can be read or
        /// joined from it afterwards.
        /// </summary>
        private void DoneHandover(ServerExecutionInfo handover)
        {
            handover.Status = SharedExecutionStatus.Done;
            handover.PackedPublicProperties = null;
            _executionSource.DeleteSerializedExecution(handover.FileName);
            _executionSource.UpdateHandover(handover);
        }

        /// <summary>
        /// Puts an execution back into circulation for a new pegged user, or for its roles when
        /// null is passed. It throws if the handover is unknown. It clears any reservation and
        /// pickup date, then resends notifications as if the last user had handed it over again.
        /// </summary>
        public async Task ReassignExecution(ServerSitting sitting, Guid handoverIdentity, string newPeggedUserOrNull)
        {
            var execution = _executionSource.GetHandoverExecutionOrNull(handoverIdentity) ?? throw new Exception("Cannot find execution to reassign.");
            execution.PeggedUser = newPeggedUserOrNull;
            execution.Status = SharedExecutionStatus.Available;
            execution.ReservedBy = null;
            execution.PickUpDate = null;
            _executionSource.UpdateHandover(execution);
            var serializedDeliverableExecution = await _executionSource.GetSerializedExecution(execution.FileName);
            var context = _noneStatics.CreatePackingContext(sitting, execution.ProcessIdentity);
            var deliverableExecution =
                await context.Push<IWorkflowSupplier>(_workflowService).ReadAndUnpack<DeliverableWorkflowExecution>(serializedDeliverableExecution);

            // The stored last user becomes the sender of the notifications, which also excludes
            // that user from the recipients.
            var fromUser = _userService.Get(execution.LastUser);

            await SendNotificationIfNeeded(sitting, fromUser, execution, await deliverableExecution.GetMultilanguagePushNotificationText(), deliverableExecution.HandoverStepInstance.HandoverStep.SendGroupPushNotifications, deliverableExecution.Roles);
        }

        /// <summary>
        /// Registers a handover event every time and sends push notifications only when
        /// sendNotifications is true. Without a pegged user, the recipients are all logins in the
        /// roles; a pegged user is added to the list. The last user is removed from the list before
        /// the pegged user is added. Example: roles yield alice and bob, the last user is bob and
        /// nobody is pegged, so the recipients are ["ALICE"].
        /// </summary>
        private async Task SendNotificationIfNeeded(ServerSitting sitting, ServerUser fromUser, ServerExecutionInfo serverExecutionInfo, SharedMultilanguageString notificationText, bool sendNotifications, IEnumerable<string> roles)
        {
            var eventRegistryService = _eventRegistrerService;
            {
                var handoverEvent = new SharedHandoverEvent()
                {
                    TimeStamp = DateTime.Now,
                    WorkflowName = serverExecutionInfo.Title?.Translations.FirstOrDefault()?.Value ?? string.Empty,
                    HandoverUser = fromUser.Login,

                };

                var recipients = new List<string>();
                var pegged = serverExecutionInfo.PeggedUser;

                if (sendNotifications && string.IsNullOrEmpty(pegged))
                {

                    var users = _userService.GetUsersByRoles(roles ?? Enumerable.Empty<string>()).Select(u => u.Login).ToList();
                    // Logins are upper-cased so that the removal and containment checks below
                    // compare like with like.
                    recipients.AddRange(users.Select(u => u.ToUpper()));
                }

                // List.Remove drops only the first match, so if the role query returned the same
                // login twice, one copy stays.
                recipients.Remove(serverExecutionInfo.LastUser.ToUpper());

                if (pegged != null && !recipients.Contains(pegged.ToUpper()))
                {
                    recipients.Add(pegged.ToUpper());
                }


                // SelectMany is deferred: the sessions are queried only when the push service
                // enumerates this sequence, and not at all when no push is sent.
                var recipientsWithDeviceToken = recipients.SelectMany(GetRecipientsByUsername);



                {

                    // Supplies the icon and theme color shown with the push notification.
                    var workflowVersion = GetWorkflowHeader(serverExecutionInfo.WorkflowIdentity, serverExecutionInfo.WorkflowVersion);
                    // Uses the translation in the sender's language, else the first translation,
                    // else null.
                    var userTransl = notificationText.Translations.Find(l => l.LanguageCode.Equals(fromUser.Language))?.Value ??
                                     notificationText.Translations.FirstOrDefault()?.Value;
                    var notText = userTransl;
                    var title = serverExecutionInfo.Title?.Translations.FirstOrDefault()?.Value ?? "";
                    if (sendNotifications)
                    {
                        _pushNotificationService.SendPushNotification(recipientsWithDeviceToken,
                            PushNotificationType.Handover,
                            title,
                            string.IsNullOrEmpty(notText) ? " " : notText, workflowVersion.IconIdentifier, workflowVersion.ThemeColor,
                            serverExecutionInfo.HandoverIdentity, serverExecutionInfo.ProcessIdentity, string.Empty);
                    }

                    handoverEvent.Recipients = recipients;
                }

                // Reads the packed public properties from the execution row. The event therefore
                // lists them as name and string pairs.
                var deserializedRelinquishData = await _noneStatics.CreatePackingContext(sitting, serverExecutionInfo.ProcessIdentity).ReadAndUnpack<TrinketDictionary>(serverExecutionInfo.PackedPublicProperties);
                handoverEvent.Variables =  (await deserializedRelinquishData.ToNamedTrinkets()).Select(t => new KeyValuePair<string, string>(t.Name, t.Trinket.ToString()));

                eventRegistryService.RegisterEvent_Handover(handoverEvent);
            }
        }

        /// <summary>
        /// Lists the executions through GetExecutions(false), filters them by workflow, and reloads
        /// each handover row before removing it; executions with no handover row are skipped.
        /// </summary>
        public void RemoveWorkflowHandovers(Guid workflowIdentifier)
        {
            foreach (var execution in _executionSource.GetExecutions(false).Where(x => x.WorkflowIdentity == workflowIdentifier))
            {
                var handover = _executionSource.GetHandoverExecutionOrNull(execution.HandoverIdentity);
                if (handover != null)
                {
                    RemoveHandover(handover);
                }
            }
        }

        /// <summary>
        /// Null and empty-identity handovers are ignored. The serialized file is deleted before the
        /// row, so a failure between the two leaves a row whose file is gone.
        /// </summary>
        public void RemoveHandover(ServerExecutionInfo handover)
        {
            if (handover == null || handover.HandoverIdentity == Guid.Empty)
            {
                return;
            }

            _executionSource.DeleteSerializedExecution(handover.FileName);
            _executionSource.DeleteHandover(handover.HandoverIdentity);

        }

        /// <summary>
        /// Yields one entry per sitting with a device token, pairing the token with the sitting's
        /// operating system. A user signed in on two devices therefore gets two pushes.
        /// </summary>
        private IEnumerable<Tuple<string, SharedClientType>> GetRecipientsByUsername(string username)
        {
            return _sessionSource.GetSittingsByUser(username).Where(s => !string.IsNullOrEmpty(s.DeviceToken))
                .Select(r => new Tuple<string, SharedClientType>(r.DeviceToken, r.OperatingSystem));
        }


        /// <summary>
        /// The published header is fetched by identity on every call, even on a cache hit; the
        /// version only forms the cache key, for example "{id}_{version}". On a miss, the header
        /// just fetched is cached under that key; on a hit, the header cached earlier is returned.
        /// If the fetch yields null, the method returns null without touching the cache.
        /// </summary>
        public SharedWorkflowHeader GetWorkflowHeader(Guid workflowIdentity, Guid workflowVersion)
        {
            var workflowVersionNullable = _workflowService.GetPublishedWorkflowHeaderOrThrow(workflowIdentity);

            return (workflowVersionNullable != null ? _sharedWorkFlowHeaderCache.GetOrAdd($"{workflowIdentity}_{workflowVersion}", _ => workflowVersionNullable) : null) ??
                   workflowVersionNullable;
        }


        /// <summary>
        /// Copies the row's fields into the shared contract and resolves its workflow header. The
        /// packed public properties travel still packed, wrapped in PackedContent.
        /// </summary>
        private SharedExecutionInfo ToSharedExecutionInfo(ServerExecutionInfo serverExecutionInfo, bool shouldSendGroupPushNotification, SharedMultilanguageString groupPushNotification, IEnumerable<string> rolesOrNull)
        {
            return new SharedExecutionInfo(serverExecutionInfo.HandoverIdentity, serverExecutionInfo.ExecutionIdentity, serverExecutionInfo.ExecutionGroupKey, serverExecutionInfo.ProcessIdentity, serverExecutionInfo.Status, GetWorkflowHeader(serverExecutionInfo.WorkflowIdentity, serverExecutionInfo.WorkflowVersion),
                serverExecutionInfo.Title, serverExecutionInfo.TaskName, serverExecutionInfo.LastUser, serverExecutionInfo.LastUserFullName, serverExecutionInfo.CreationDate, serverExecutionInfo.PickUpDate, serverExecutionInfo.PeggedUser, shouldSendGroupPushNotification, groupPushNotification, rolesOrNull, new PackedContent(serverExecutionInfo.PackedPublicProperties), serverExecutionInfo.CalculatedProcessIdentity);
        }

        /// <summary>
        /// Used by the listing methods; it supplies no group push notification and no roles.
        /// </summary>
        private SharedExecutionInfo ToSharedExecutionInfo(ServerExecutionInfo serverExecutionInfo)
        {
            return ToSharedExecutionInfo(serverExecutionInfo, false, null, null);
        }
    }
}
