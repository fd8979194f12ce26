/*
 * Serves the task plugin's endpoints: task listing, column headers, reassignment, removal and the
 * list of candidate logins. Each operation forwards to the injected monitoring service and uses
 * SittingKey and Language from the base service. The listing maps the request into a monitoring
 * query, turns the response into rows through the builders, and can regroup those rows. Headers
 * are never part of the listing result, so the client fetches them with the header request.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.ModelBuilders;
using ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Requests;
using ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Results;
using ElbeRix.Portal.Services.Monitoring;
using System;
using System.Linq;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Services
{
    public class FlowApplicationTasksService : BaseService
    {
        private readonly IMonitoringService monitoringService;

        public FlowApplicationTasksService(ICacheDataProvider cacheDataProvider, IMonitoringService monitoringService) : base(cacheDataProvider)
        {
            // A missing monitoring service fails here at construction rather than on the first
            // request.
            if (monitoringService == null)
            {
                throw new ArgumentNullException("monitoringService");
            }
            this.monitoringService = monitoringService;
        }

        public ResultViewModel Post(ApplicationTasksRequest applicationTasksRequest)
        {
            var sharedMonitoringTasksRequest = new SharedMonitoringTasksRequest
            {
                CalculatedProcessIdentityFilter = applicationTasksRequest.CalculatedProcessIdentityFilter,
                AssigneeIdentityFilter = applicationTasksRequest.AssigneeIdentityFilter,
                LanguageCode = Language,
                PageNumber = applicationTasksRequest.PageNumber,
                PageSize = applicationTasksRequest.PageSize,
                StringFieldsFilter = applicationTasksRequest.StringFieldsFilter,
                WithArchive = applicationTasksRequest.IncludeArchived,
                WithFinished = applicationTasksRequest.IncludeFinished
            };

            // OrderByFields is set only when at least one sort entry exists. Each entry maps Code
            // to Name, and Asc is true only for SortOrder.Asc, so any other order sorts
            // descending.
            if (applicationTasksRequest.Sort.Any())
            {
                sharedMonitoringTasksRequest.OrderByFields = new List<SharedOrderByField>();

                foreach (var item in applicationTasksRequest.Sort)
                {
                    sharedMonitoringTasksRequest.OrderByFields.Add(new SharedOrderByField
                    {
                        Name = item.Code,
                        Asc = item.Order == DTO.DataSource.SortOrder.Asc
                    });
                }
            }
            // new Guid throws a FormatException when SittingKey is not GUID text.
            var applicationTaskResponse = monitoringService.GetApplicationTasks(new Guid(SittingKey), sharedMonitoringTasksRequest);
            var result = ResultViewModelBuilder.Build(applicationTaskResponse, applicationTasksRequest.PageNumber, applicationTasksRequest.PageSize);

            // The null-conditional lets a request without a Group object return flat rows.
            if (string.IsNullOrEmpty(applicationTasksRequest.Group?.Code))
            {
                return result;
            }

            //building group section
            result.Groups = GroupBuilder.Build(applicationTasksRequest.Group.Code, result.Headers, result.Rows);
            // GroupBuilder copies the rows into new lists, so clearing Rows leaves the groups
            // filled and the rows appear only under their groups.
            result.Rows.Clear();

            return result;
        }

        /// <summary>
        /// Ignores the request's fields. Rows and Total stay unset.
        /// </summary>
        public ResultViewModel Post(ApplicationTasksHeaderRequest applicationTasksHeaderRequest)
        {
            return new ResultViewModel()
            {
                Headers = HeaderViewModelBuilder.Build()
            };
        }

        public bool Post(ReassignTaskRequest reassignTask)
        {
            // When the target user is not allowed, the method returns false without reassigning.
            // Otherwise it returns true once ReassignTask has returned.
            if (!monitoringService.IsSelectedUserAllowed(SittingKey, reassignTask.NewPeggedUser, reassignTask.HandoverIdentity, Language))
            {
                return false;
            }
            
            monitoringService.ReassignTask(new Guid(SittingKey), reassignTask.HandoverIdentity, reassignTask.NewPeggedUser);
            return true;
        }

        public void Post(RemoveTaskRequest removeTask)
        {
            // Both identities are passed, so both must be present in the request.
            monitoringService.RemoveTask(new Guid(SittingKey), removeTask.HandoverIdentity, removeTask.ProcessIdentity);
        }

        public IEnumerable<LoginToReassign> Get(ReassignTaskLoginsRequest reassignTaskLoginsRequest)
        {
            var loginsForReassigning = monitoringService.GetLoginsForReassigning(SittingKey);
            // Each key becomes Login and each value becomes FullName. Select is lazy, so the
            // mapping runs when the result is enumerated.
            return loginsForReassigning.Select(x => new LoginToReassign { FullName = x.Value, Login = x.Key });
        }
    }
}
