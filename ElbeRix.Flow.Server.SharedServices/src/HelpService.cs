/*
 * Handles help requests from creation to deletion, converting each shared request to a server
 * record with ServerHelpRequest.FromShared and storing it through the help request source. Saving,
 * taking over and starting a request can push a notification to every device of the requesting
 * login. SendNotification unpacks the stored workflow execution through a NoneStatics packing
 * context, picks recipients from the session source and reads icon and theme colour from a cached
 * workflow header. Listing, and the lookups in both delete-by-handover methods, resolve each
 * request's workflow name from the flow server objects.
 */
namespace ElbeRix.Flow.Server.SharedServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CacheManager.Core;

    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;
    using ElbeRix.Flow.Engine;
    using ElbeRix.Flow.Engine.Runtime;
    using ElbeRix.Flow.Server.DataSource.Sources;
    using ElbeRix.Flow.Server.DC;
    using ElbeRix.Flow.Server.SharedServices.PushNotifications;
    using ElbeRix.Flow.Strings;
    using ElbeRix.Framework.Serialization;

    public class HelpService
    {
        /// <summary>
        /// Supplies the packing context SendNotification uses to unpack a request's stored workflow
        /// execution.
        /// </summary>
        private readonly NoneStatics _noneStatics;
        private readonly IHelpRequestSource _helpRequestSource;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly ISessionSource _sessionSource;
        private readonly IWorkflowService _workflowService;
        private readonly IEventRegistrerService _eventRegistrerService;
        private readonly IPushNotificationService _pushNotificationService;
        /// <summary>
        /// Workflow headers keyed by workflow identity and version, filled from the workflow
        /// service on a miss.
        /// </summary>
        private readonly ICacheManager<SharedWorkflowHeader> _sharedWorkFlowHeaderCache;

        public HelpService(NoneStatics noneStatics, IHelpRequestSource helpRequestSource, IFlowServerObjectSource flowServerObjectSource, ISessionSource sessionSource, IWorkflowService workflowService, IEventRegistrerService eventRegistrerService, IPushNotificationService pushNotificationService, ICacheManager<SharedWorkflowHeader> sharedWorkFlowHeaderCache)
        {
            _noneStatics = noneStatics;
            _helpRequestSource = helpRequestSource;
            _flowServerObjectSource = flowServerObjectSource;
            _sessionSource = sessionSource;
            _eventRegistrerService = eventRegistrerService;
            _workflowService = workflowService;
            _pushNotificationService = pushNotificationService;
            _sharedWorkFlowHeaderCache = sharedWorkFlowHeaderCache;
        }

        /// <summary>
        /// Stores the request under the sitting's key, records a help request event and returns the
        /// id assigned by the source; no push notification is sent here.
        /// </summary>
        public string RequestHelp(ServerSitting sitting, SharedHelpRequest request)
        {
            ServerHelpRequest serverHelpRequest = ServerHelpRequest.FromShared(request);
            string id = _helpRequestSource.RequestHelp(serverHelpRequest, sitting.SittingKey);
            serverHelpRequest.Id = id;

            _eventRegistrerService.RegisterEvent_HelpRequest(request);

            return id;
        }

        public List<SharedHelpRequest> GetHelpRequests()
        {
            // Each stored request is given the name of its workflow, found among the flow server
            // objects by identifier, or "unknown workflow" when none matches.
            List<ServerHelpRequest> helpRequests = _helpRequestSource.GetHelpRequests();
            List<ServerFlowObject> flowObjects = _flowServerObjectSource.GetFlowServerObjects(false);
            List<ServerFlowObject> workflows = new List<ServerFlowObject>();
            // Collects the flow objects referenced by any request; a workflow shared by several
            // requests is added once per request, hence the Distinct below.
            foreach (var workflowIdentity in helpRequests.Select(x => x.Workflow).ToList())
            {
                foreach (ServerFlowObject flowObject in flowObjects)
                {
                    if (workflowIdentity == flowObject.Identifier)
                    {
                        workflows.Add(flowObject);
                    }
                }
            }

            workflows = workflows.Distinct().ToList();

            List<SharedHelpRequest> resultList = new List<SharedHelpRequest>();
            foreach (var helpRequest in helpRequests)
            {
                // SingleOrDefault throws InvalidOperationException if two distinct flow objects
                // share one identifier.
                var workflow = workflows.SingleOrDefault(x => x.Identifier == helpRequest.Workflow);
                string workflowName = workflow != null ? workflow.Metadata.Name : "unknown workflow";
                helpRequest.WorkflowName = workflowName;
                resultList.Add(helpRequest.ToShared());
            }

            return resultList;
        }

        /// <summary>
        /// Saves the edited request and, when its status differs from the stored one, notifies the
        /// requester using the caller's sitting.
        /// </summary>
        public async ValueTask<bool?> SaveHelpRequest(ServerSitting sittingKey, SharedHelpRequest helpRequest)
        {
            ServerHelpRequest serverHelpRequest = ServerHelpRequest.FromShared(helpRequest);
            // Read before saving so the comparison sees the previous status; read after the save
            // it would see the new one.
            ServerHelpRequest instream = _helpRequestSource.GetHelpRequest(helpRequest.HandoverId);
            bool? result = _helpRequestSource.SaveHelpRequest(serverHelpRequest);

            if (instream.Status != helpRequest.Status)
            {
                await SendNotification(sittingKey, helpRequest);
            }

            return result;
        }

        public bool? DeleteHelpRequest(SharedHelpRequest helpRequest)
        {
            ServerHelpRequest serverHelpRequest = ServerHelpRequest.FromShared(helpRequest);
            return _helpRequestSource.DeleteHelpRequest(serverHelpRequest);
        }

        /// <summary>
        /// Looks the request up among all requests by handover id and returns null when none
        /// exists; two requests with the same handover id make SingleOrDefault throw.
        /// </summary>
        public bool? DeleteHelpRequestByUser(Guid handoverIdentity)
        {
            var request = GetHelpRequests().SingleOrDefault(r => r.HandoverId == handoverIdentity);

            if (request == null)
            {
                return null;
            }

            ServerHelpRequest serverHelpRequest = ServerHelpRequest.FromShared(request);
            return _helpRequestSource.DeleteHelpRequest(serverHelpRequest, true);
        }

        /// <summary>
        /// Same lookup as DeleteHelpRequestByUser, but removal goes through the source's
        /// session-close deletion.
        /// </summary>
        public bool? DeleteHelpRequestOnSessionClose(Guid handoverIdentity)
        {
            var request = GetHelpRequests().SingleOrDefault(r => r.HandoverId == handoverIdentity);

            if (request == null)
            {
                return null;
            }

            ServerHelpRequest serverHelpRequest = ServerHelpRequest.FromShared(request);
            return _helpRequestSource.DeleteHelpRequestOnSessionClose(serverHelpRequest);
        }

        /// <summary>
        /// Marks the request Completed, changing the caller's object too, saves it and notifies the
        /// requester only when the save returns true; null or false skips the notification.
        /// </summary>
        public async ValueTask<bool?> TakeOverHelpRequest(ServerSitting sittingKey, SharedHelpRequest helpRequest)
        {
            helpRequest.Status = SharedHelpRequestStatus.Completed;

            ServerHelpRequest serverHelpRequest = ServerHelpRequest.FromShared(helpRequest);
            bool? result = _helpRequestSource.SaveHelpRequest(serverHelpRequest);
            if (result.HasValue && result.Value)
            {
                // Passes a null sitting, so CreateTreasurer builds a process treasurer when the
                // request has a process identity; with status Completed the text is the sent-back
                // message.
                await SendNotification(null, helpRequest);
            }

            return result;
        }

        /// <summary>
        /// Moves the request to InProgress and notifies on a successful save; a request already
        /// InProgress is saved again without a notification, so repeated calls notify once.
        /// </summary>
        public async ValueTask<bool?> SetHelpRequestInProgress(ServerSitting sittingKey, SharedHelpRequest helpRequest)
        {
            bool syncChange = false;

            if (helpRequest.Status == SharedHelpRequestStatus.InProgress)
            {
                syncChange = true;
            }
            else
            {
                helpRequest.Status = SharedHelpRequestStatus.InProgress;
            }

            ServerHelpRequest serverHelpRequest = ServerHelpRequest.FromShared(helpRequest);

            bool? result = _helpRequestSource.SaveHelpRequest(serverHelpRequest);
            if (result.HasValue && result.Value && !syncChange)
            {
                await SendNotification(null, helpRequest);
            }

            return result;
        }

        private async ValueTask SendNotification(ServerSitting sittingKey, SharedHelpRequest helpRequest)
        {
            // The context carries the treasurer for the sitting or process, plus the workflow
            // service pushed as IWorkflowSupplier so it is available while unpacking.
            PackingContext packingContext = _noneStatics.CreatePackingContext(sittingKey, helpRequest.ProcessIdentity).Push((IWorkflowSupplier)_workflowService);
            // Only the workflow and process identities of the unpacked execution are used, as push
            // payload.
            DeliverableWorkflowExecution processExecution = await packingContext.ReadAndUnpack<DeliverableWorkflowExecution>(helpRequest.DeliverableExecution.Data);
            // Recipients are the requester's sittings that have a device token, as token and
            // operating system pairs.
            IEnumerable<Tuple<string, SharedClientType>> sitting = GetRecipientsByUsername(helpRequest.Login);
            SharedWorkflowHeader workflowHeader = GetWorkflowHeader(helpRequest.Workflow, helpRequest.WorkflowVersion);
            Translations translation = new Translations(helpRequest.LanguageCode);
            // Completed yields the sent-back text; any other status yields the taken text, e.g.
            // SetHelpRequestInProgress sends HelpRequestTaken.
            string text = helpRequest.Status == SharedHelpRequestStatus.Completed ? translation.HelpRequestSentBack : translation.HelpRequestTaken;

            _pushNotificationService.SendPushNotification(sitting, PushService.Shared.Enums.v1_0.PushNotificationType.HelpRequest, translation.HelpRequestHeader, text, workflowHeader.IconIdentifier, workflowHeader.ThemeColor, processExecution.WorkflowIdentity, processExecution.ProcessIdentity, helpRequest.Id);
        }

        private IEnumerable<Tuple<string, SharedClientType>> GetRecipientsByUsername(string username)
        {
            // The login is upper-cased before lookup; sittings with a null or empty device token
            // are dropped.
            return _sessionSource.GetSittingsByUser(username.ToUpper()).Where(s => !string.IsNullOrEmpty(s.DeviceToken)).Select(r => new Tuple<string, SharedClientType>(r.DeviceToken, r.OperatingSystem));
        }

        private SharedWorkflowHeader GetWorkflowHeader(Guid workflowIdentity, Guid workflowVersion)
        {
            // For workflow A version 2 the key is "A_2"; on a miss the header is read by identity
            // alone through GetPublishedWorkflowHeaderOrThrow.
            return _sharedWorkFlowHeaderCache.GetOrAdd($"{workflowIdentity}_{workflowVersion}", _ => _workflowService.GetPublishedWorkflowHeaderOrThrow(workflowIdentity));
        }

        public Dictionary<Guid, SharedHelpRequestUpdatedProperties> GetExecutionHelpRequestUpdatedProperties(IEnumerable<Guid> ids)
        {
            return _helpRequestSource.GetExecutionHelpRequestUpdatedProperties(ids);
        }
    }
}
