/*
 * Wraps the admin session's monitoring and workflow calls for the application monitor. Application
 * listings and paged instance queries each run on the thread pool through Task.Run and come back
 * as tasks, while the latest-version lookup runs synchronously. Every call goes through the one
 * IAdminSession given to the constructor, and that same session is handed to each SubTaskPresenter
 * it creates.
 */
using Aga.Controls.Tree;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Admin;
using System.Threading.Tasks;
using System;

namespace ElbeRix.Flow.Designer.Presenter
{
    public class MonitorApplicationPresenter
    {
        private readonly IAdminSession adminSession;

        public MonitorApplicationPresenter(IAdminSession adminSession)
        {
            this.adminSession = adminSession;
        }

        public Task<IEnumerable<SharedMonitoringApplication>> GetApplications(string languageCode)
        {
            // Task.Run moves the synchronous session call off the caller's thread, so the caller
            // only awaits the returned task.
            return Task.Run(() => adminSession.MonitoringSession.GetMonitoringApplications(languageCode));
        }
        
        public Task<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>> GetApplicationInstances(Guid applicationIdentifier, string languageCode, string filterText, string sortBy, bool ascend, int pageNumber, int pageSize)
        {
            // Only an empty string is replaced, so a null sortBy passes through unchanged; for
            // example, sortBy "" with ascend false orders instances by "__startTime" descending.
            if (sortBy == "")
                sortBy = "__startTime";

            return Task.Run(() =>
            {
                var session = adminSession.MonitoringSession;
                // The request always carries exactly one order-by field, and the page number, page
                // size and filter text are passed on without checks.
                return session.GetMonitoringApplicationInstances(new SharedMonitoredApplicationInstancesRequest {
                    PageNumber = pageNumber,
                    PageSize = pageSize,
                    LanguageCode = languageCode,
                    StringFieldsFilter = filterText,
                    OrderByFields = new List<SharedOrderByField>{ new SharedOrderByField{ Name = sortBy, Asc = ascend } },
                    ApplicationIdentity = applicationIdentifier
                });
            });
        }
        
        /// <summary>
        /// Get presenter for handling sub task operations.
        /// </summary>
        public SubTaskPresenter SubTask()
        {
            // Each call builds a new SubTaskPresenter that shares this presenter's admin session.
            return new SubTaskPresenter(adminSession);
        }

        /// <summary>
        /// Get version identifier for the latest version of a specific application.
        /// </summary>
        public Guid GetLatestVersion( Guid appID )
        {
            // Unlike the other methods here, this lookup runs synchronously on the caller's
            // thread.
            return adminSession.WorkflowAdminSession.GetLatestVersionOrNull(appID).VersionIdentifier;
        }
    }
}
