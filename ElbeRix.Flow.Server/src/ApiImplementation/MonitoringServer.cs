/*
 * Serves the monitoring API of a workflow server: it lists and pages running handover tasks, shows
 * one task's public variables and roles, reassigns or removes tasks, and describes monitored
 * applications and their instance columns. Most methods read from the execution and flow-object
 * sources, unpack stored public properties through the packing kit, and set each task's background
 * colour through the branding service. Reassignment first looks up the task details and checks
 * that the target user shares at least one role with the roles pegged to the handover. Depending
 * on the method, failures come back either as failure responses or as thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Monitoring;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    public class MonitoringServer : IMonitoringServer<ServerSitting>
    {
        private readonly IRoleTreeService _roleTreeService;
        /// <summary>
        /// Used only to carry out reassignment and handover removal; all reads go through the
        /// source fields.
        /// </summary>
        private readonly ExecutionService _executionService;
        private readonly IBrandingService _brandingService;
        private readonly IUserService _userService;
        private readonly IProcessService _processService;
        private readonly IConcurrentSessionEntries _concurrentSessions;
        private readonly IExecutionSource _executionSource;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IEnvironmentConfigurationSource _environmentConfigurationSource;
        private readonly IMonitoredApplicationSource _monitoredApplicationSource;
        /// <summary>
        /// Turns the packed public-property blobs stored with executions into readable
        /// dictionaries.
        /// </summary>
        private readonly IPackingKit _packingKit;
        private readonly IBasicAdminServer<ServerSitting> _basicAdminServer;

        /// <summary>
        /// All collaborators are supplied by the caller and kept for the lifetime of the instance;
        /// none are checked for null here.
        /// </summary>
        public MonitoringServer(IProcessService processService, IRoleTreeService roleTreeService, ExecutionService executionService, IBrandingService brandingService, IUserService userService, IConcurrentSessionEntries concurrentSessionEntries, IExecutionSource executionSource, IFlowServerObjectSource flowServerObjectSource, IEnvironmentConfigurationSource environmentConfigurationSource, IMonitoredApplicationSource monitoredApplicationSource, IPackingKit packingKit, IBasicAdminServer<ServerSitting> basicAdminServer)
        {
            _processService = processService;
            _roleTreeService = roleTreeService;
            _executionService = executionService;
            _brandingService = brandingService;
            _userService = userService;
            _concurrentSessions = concurrentSessionEntries;
            _executionSource = executionSource;
            _flowServerObjectSource = flowServerObjectSource;
            _environmentConfigurationSource = environmentConfigurationSource;
            _monitoredApplicationSource = monitoredApplicationSource;
            _packingKit = packingKit;
            _basicAdminServer = basicAdminServer;
        }

        public async Task<FlowServerResponse<SharedMonitoringTaskDetails>> GetTaskDetails(ServerSitting session, string languageCode,
            Guid handoverIdentity)
        {
            // A missing handover is reported as already picked up, so a caller whose task was
            // taken by someone else gets that failure.
            var serverExecutionInfo = _executionSource.GetHandoverExecutionOrNull(handoverIdentity);
            if (serverExecutionInfo == null)
            {
                return new FlowServerResponse<SharedMonitoringTaskDetails>(ServerFailure.ExecutionAlreadyPickedUp());
            }
            // Finished executions are rejected, so details are only built for open tasks.
            if (serverExecutionInfo.Status == SharedExecutionStatus.Finished)
            {
                return new FlowServerResponse<SharedMonitoringTaskDetails>(ServerFailure.ExecutionAlreadyFinished());
            }

            // The workflow definition supplies the list of declared public properties; if it has
            // been removed, no details can be built.
            var serverObject = _flowServerObjectSource.GetFlowServerObjectOrNull(serverExecutionInfo.WorkflowIdentity);
            if (serverObject == null)
            {
                return new FlowServerResponse<SharedMonitoringTaskDetails>(new FlowServerFailure
                {
                    Reason = FlowServerFailureReason.ObjectNotFound,
                    DetailText = "Workflow has been removed."
                });
            }
            // The execution stores its public values packed; they are unpacked once here and then
            // read per property below.
            var unpackedPublicProps = await _packingKit.ReadAndUnpack<TrinketDictionary>(serverExecutionInfo.PackedPublicProperties);

            // The loop runs over the properties declared on the workflow, not over the stored
            // values, so every declared property gets an entry even if it was never set.
            var props = (await serverObject.Metadata.PublicProperties.SelectAsync(async p =>
            {
                var variableName = p.VariableName;
                // If there is no translation for the requested language, or it is empty, the
                // variable name is used as the label.
                var displayName = p.DisplayName.GetTranslationOrNull(languageCode).IfNullOrEmpty(p.VariableName);
                string value;
                if (unpackedPublicProps.Contains(p.VariableName))
                {
                    value = (await unpackedPublicProps.Read(p.VariableName)).ToString();
                }
                else
                {
                    // A declared property with no stored value shows as an empty string instead of
                    // being left out.
                    value = string.Empty;
                }
                return new { VariableName = variableName, DisplayName = displayName, Value = value };
            }).ConfigureAwait(false)).ToArray();

            // Display names become dictionary keys, so a label shared by several properties gets
            // the variable name appended; for example, two properties both labelled "Amount" with
            // variables netAmount and grossAmount become "Amount (netAmount)" and "Amount
            // (grossAmount)", while a unique label stays as it is.
            var pubProps = props.ToDictionary(p => props.MoreThanOne(p2 => p2.DisplayName == p.DisplayName) ? p.DisplayName + " (" + p.VariableName + ")" : p.DisplayName, p => p.Value);

            // The roles pegged to the handover are matched against the full role trees to get
            // shared role objects; IsReassignAllowedForUser compares their paths with the user's
            // roles.
            var pegs = _executionSource.GetHandoverRoles(handoverIdentity);
            var roles = _roleTreeService.GetAllRoleTrees().GetSharedRoles(pegs.Select(r => r.Role)).ToList();

            return new FlowServerResponse<SharedMonitoringTaskDetails>(
                new SharedMonitoringTaskDetails { PublicVariables = pubProps, Roles = roles });
        }

        public Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>>> GetPagedTasks(ServerSitting session,
            SharedMonitoringTasksRequest tasksRequest)
        {
            // The source receives only the number of configured languages, not the languages
            // themselves.
            var languages = _environmentConfigurationSource.GetLanguages().Count();
            var response = _executionSource.GetPagedExecutions(tasksRequest, languages);
            // Workflow objects for the page are fetched in one batch, and archived ones are
            // included only when the request asks for them.
            var objects = _flowServerObjectSource.GetFlowServerObjectsByIds(response.QueryResult.Select(t => t.WorkflowIdentity), tasksRequest.WithArchive).ToList();

            foreach (var sharedMonitoringTask in response.QueryResult)
            {
                // Each task is matched to its workflow by identifier; when there is no match, null
                // is passed on to the branding service.
                var serverFlowObject = objects.FirstOrDefault(o => o.Identifier == sharedMonitoringTask.WorkflowIdentity);
                sharedMonitoringTask.BackgroundColor = _brandingService.GetBackgroundColorOrDefault(serverFlowObject);
            }

            return Task.FromResult(new FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>>(response));
        }

        public async Task<FlowServerResponse<IEnumerable<SharedMonitoringTask>>> GetTasksWithPublicPropertyFilter(ServerSitting session, SharedMonitoringTasksRequest tasksRequest)
        {
            // The source preselects candidates, and each one comes as a task paired with its
            // packed public properties.
            var tasks = _executionSource.GetFilteredByPublicProperties(tasksRequest.PropertyFilterList, tasksRequest.LanguageCode)
                .ToList();

            var tasksResult = new List<SharedMonitoringTask>();
            // Archived workflows are always included here, unlike GetPagedTasks, where the request
            // decides.
            var objects = _flowServerObjectSource.GetFlowServerObjectsByIds(tasks.Select(t => t.Item1.WorkflowIdentity), true);

            foreach (var (sharedMonitoringTask, unpackedPublicPropsPacked) in tasks)
            {
                var unpackedPublicProps = await _packingKit.ReadAndUnpack<TrinketDictionary>(unpackedPublicPropsPacked);

                // A task is kept only if every filter key is present in its unpacked properties
                // and the stored value, as a string, equals the filter value exactly.
                var filterMatched = await tasksRequest.PropertyFilterList.AllAsync(async filterProperty =>
                    {
                        var matchedProperty = unpackedPublicProps.Keys.Contains(filterProperty.Key);

                        if (matchedProperty)
                        {
                            matchedProperty = (await unpackedPublicProps.Read(filterProperty.Key)).ToString() ==
                                              filterProperty.Value;
                        }
                        return matchedProperty;
                    }).ConfigureAwait(false);

                if (!filterMatched)
                {
                    continue;
                }
                tasksResult.Add(sharedMonitoringTask);
            }

            // Colours are assigned only to the tasks that passed the filter.
            foreach (var sharedMonitoringTask in tasksResult)
            {
                var serverFlowObject = objects.FirstOrDefault(o => o.Identifier == sharedMonitoringTask.WorkflowIdentity);
                sharedMonitoringTask.BackgroundColor = _brandingService.GetBackgroundColorOrDefault(serverFlowObject);
            }

            // The plain list is returned as the response through a conversion to the declared
            // response type.
            return tasksResult;
        }

        /// <summary>
        /// Gives the same role-overlap check that ReassignTask runs, so a client can test a user
        /// before reassigning.
        /// </summary>
        public async Task<FlowServerResponse<bool?>> IsUserAllowedForTask(ServerSitting sitting, Guid handoverIdentity, string newPeggedUser)
        {
            return await IsReassignAllowedForUser(sitting, handoverIdentity, newPeggedUser).ConfigureAwait(false);
        }

        public async Task<FlowServerVoidResponse> ReassignTask(ServerSitting sitting, Guid handoverIdentity, string newPeggedUser)
        {
            // This throws instead of returning a failure response, so callers must handle an
            // exception when the user lacks a matching role.
            if (!await IsReassignAllowedForUser(sitting, handoverIdentity, newPeggedUser).ConfigureAwait(false))
            {
                throw new Exception("Unable to reassign, user has no suitable role!.");
            }

            await _executionService.ReassignExecution(sitting, handoverIdentity, newPeggedUser).ConfigureAwait(false);
            return FlowServerVoidResponse.Okay();
        }

        public Task<FlowServerVoidResponse> RemoveTask(ServerSitting sitting, Guid handoverIdentity, Guid processId)
        {
            // Every handover of the process is removed before the process itself is removed.
            foreach (var handover in _executionSource.GetByProcessIdentity(processId))
            {
                _executionService.RemoveHandover(handover);
            }
            
            _processService.RemoveProcess(processId);
            return Task.FromResult(FlowServerVoidResponse.Okay());
        }

        public Task<FlowServerResponse<IEnumerable<SharedMonitoringApplication>>> GetMonitoringApplications(ServerSitting sitting, string languageCode)
        {
			return Task.FromResult(new FlowServerResponse<IEnumerable<SharedMonitoringApplication>>(GetApplications(languageCode)));
        }

        /// <summary>
        /// A lazy iterator: the sources are queried and the items built only when the result is
        /// enumerated, which here happens in the caller.
        /// </summary>
        private IEnumerable<SharedMonitoringApplication> GetApplications(string languageCode)
        {
            // Only workflows that are not deleted and are marked to take part in monitoring are
            // listed.
            var applications = _flowServerObjectSource.GetFlowServerObjects()
                .Where(o => !o.Metadata.Deleted)
                .Where(o => o.Metadata.GetShouldParticipateInMonitoring());

            var rand = new Random();

            foreach (var application in applications)
            {
                var publicApplicationInformation = new SharedMonitoringApplication
                {
                    ApplicationIdentifier = application.Identifier,
                    ApplicationTitle = application.Metadata.GetTitleOrNull()?.GetTranslationOrNull(languageCode) ?? application.Metadata.Name,
                    BackgroundColor = _brandingService.GetBackgroundColorOrDefault(application),
                    IconName = application.Metadata.GetIconOrStringEmpty(),
                    OverdueInstances = 0,
                    PublicPropertyDescriptions = application.Metadata.PublicProperties.ToArray(),
                    RunningInstances = rand.Next(0, 100)
                };

                yield return publicApplicationInformation;
            }
        }

        /// <summary>
        /// Unlike GetTaskDetails, a missing workflow here throws an exception instead of returning
        /// a failure response.
        /// </summary>
        public Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>> GetMonitoringApplicationInstances(ServerSitting session, SharedMonitoredApplicationInstancesRequest request)
        {
            var application = _flowServerObjectSource.GetFlowServerObjectOrNull(request.ApplicationIdentity);
            if (application == null)
            {
                throw new Exception("Workflow has been removed.");
            }

            // The workflow's declared public properties are passed along so the instance source
            // knows which values to expose.
            return Task.FromResult(new FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>(
                _monitoredApplicationSource.GetInstances(request, application.Metadata.PublicProperties)));
        }

        private async Task<bool> IsReassignAllowedForUser(ServerSitting session, Guid handoverIdentity, string newPeggedUser)
        {
            // An empty target user is allowed without any role check.
            if (string.IsNullOrEmpty(newPeggedUser))
            {
                return true;
            }

            // The user's roles are compared below with the role paths returned by GetTaskDetails.
            var user = _userService.Get(newPeggedUser);
            var newPeggedUserRoles = _userService.GetAllRoles(user)
                .ToList();

            // The language code only affects display labels, which this check ignores; if
            // GetTaskDetails returns a failure, Result is null and the method returns false.
            var details = (await GetTaskDetails(session, "en", handoverIdentity).ConfigureAwait(false)).Result;
            var roles = details?.Roles.Select(r => r.Path);
            // Access is granted when at least one role path of the handover is also a role of the
            // user.
            var commonMemeber = roles?.Intersect(newPeggedUserRoles);
            return commonMemeber != null && commonMemeber.Any();
        }
        
        public async Task<FlowServerResponse<Dictionary<string, string>>> GetLoginsForReassigning(ServerSitting session)
        {
            // The user list comes from the basic admin server with the caller's session.
            var users = (await _basicAdminServer.GetUserProfiles(session).ConfigureAwait(false)).Result;
            // Keys are logins and values read like "Full Name (login)" for display in a selection
            // list.
            return new FlowServerResponse<Dictionary<string, string>>(
                users.Select(x => new KeyValuePair<string, string>(x.Login, x.FullName + " (" + x.Login + ")"))
                .ToDictionary(x => x.Key, x => x.Value));
        }

        public async Task<FlowServerResponse<List<HeaderViewModel>>> GetMonitoringApplicationsColumnHeaders(ServerSitting session, SharedMonitoredApplicationInstancesRequest request)
        {
            // Looking the application up through GetMonitoringApplications means deleted or
            // non-monitored workflows count as not found.
            var application = (await GetMonitoringApplications(session, request.LanguageCode).ConfigureAwait(false)).Result?.FirstOrDefault(x => x.ApplicationIdentifier == request.ApplicationIdentity);

            if (application == null)
            {
                return new FlowServerResponse<List<HeaderViewModel>>(new FlowServerFailure
                {
                    Reason = FlowServerFailureReason.ObjectNotFound,
                    DetailText = "Selected application not found"
                });
            }

            // Three fixed entries for start time, end time and instance id follow the
            // public-property columns.
            var hiddenFields = new List<HeaderViewModel>
            {
                new HeaderViewModel("__startTime", "StartTime", false),
                new HeaderViewModel("__endTime", "EndTimeOrNull", false),
                new HeaderViewModel("__id", "InstanceIdenfier", false)
            };

            // Public-property columns come first, in declaration order, labelled with their
            // translation for the request's language.
            return new FlowServerResponse<List<HeaderViewModel>>(application.PublicPropertyDescriptions
                .Select(column => new HeaderViewModel(column.VariableName, column.DisplayName.GetTranslationOrNull(request.LanguageCode), false))
                .ToList()
                .Concat(hiddenFields)
                .ToList());
        }
        
        /// <summary>
        /// An explicit interface implementation, so it can only be called through
        /// IMonitoringServer; the session entries are converted straight into the response type.
        /// </summary>
        Task<FlowServerResponse<List<SharedConcurrentSession>>> IMonitoringServer<ServerSitting>.GetConcurrentSessions(ServerSitting session)
        {
            return Task.FromResult<FlowServerResponse<List<SharedConcurrentSession>>>(_concurrentSessions.GetConcurrentSessionEntries());
        }
    }
}
