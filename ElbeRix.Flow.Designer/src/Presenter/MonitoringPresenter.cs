/*
 * Exposes the monitoring and basic administration calls that the monitoring views need: paged
 * tasks, task details, task reassignment and removal, concurrent sessions, user profiles, role
 * trees and help requests. Each method wraps one session call in Task.Run so it runs on the thread
 * pool. The user profile and role tree fetches turn a null result into an empty sequence, and the
 * help-request actions that return bool turn a null result into false.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Presenter
{
    public class MonitoringPresenter : CoreOperationBasePresenter
    {
        /// <summary>
        /// The session is handed to the base class, which supplies the AdminSession used by every
        /// method below.
        /// </summary>
        public MonitoringPresenter(IAdminSession session) : base(session)
        {
        }

        //Get Tasks Page
        public Task<SharedExtendedQueryResponse<SharedMonitoringTask>> GetPagedTasks(SharedMonitoringTasksRequest tasksRequest)
        {
            // The request is passed through unchanged, so the caller sets paging, filters and
            // ordering.
            return Task.Run(() => AdminSession.MonitoringSession.GetPagedTasks(tasksRequest));
        }

        //Get Task Details
        public Task<SharedMonitoringTaskDetails> GetTaskDetails(Guid handoverIdentity, string languageCode)
        {
            return Task.Run(() => AdminSession.MonitoringSession.GetTaskDetails(handoverIdentity, languageCode));
        }

        /// <summary>
        /// Fetches all UserProfiles on a server
        /// </summary>
        public Task<IEnumerable<SharedUserProfile>> GetUserProfilesAsync()
        {
            return Task.Run(async () =>
            {
                // The awaited call already returns a task; Task.Run unwraps the async lambda, so
                // callers get a single Task of the profile sequence.
                var profiles = await AdminSession.BasicAdminSession.GetUserProfiles();

                // A null result becomes an empty sequence, so callers can enumerate the result
                // without a null check.
                return profiles ?? Enumerable.Empty<SharedUserProfile>();
            });
        }
        public Task<List<SharedConcurrentSession>> GetConcurrentSessions()
        {
            return Task.Run(() => AdminSession.MonitoringSession.GetConcurrentSessions());
        }

        /// <summary>
        /// Asks the server whether newPeggedName may hold the task; ReassignTask here does not run
        /// this check itself, so callers that want it must call it first.
        /// </summary>
        public Task<bool> IsUserAllowedForTask(Guid handoverIdentity, string newPeggedName)
        {
            return Task.Run(() => AdminSession.MonitoringSession.IsUserAllowedForTask(handoverIdentity, newPeggedName));
        }

        /// <summary>
        /// Returns a plain Task, so any failure in the session call surfaces only when the task is
        /// awaited.
        /// </summary>
        public Task ReassignTask(Guid handoverIdentity, string newPeggedName)
        {
            return Task.Run(() => AdminSession.MonitoringSession.ReassignTask(handoverIdentity, newPeggedName));
        }

        /// <summary>
        /// Both the handover identity and the process id are sent, so the task is removed in the
        /// context of that process.
        /// </summary>
        public Task RemoveTask(Guid handoverIdentity, Guid processId)
        {
            return Task.Run(() => AdminSession.MonitoringSession.RemoveTask(handoverIdentity, processId));
        }

        /// <summary>
        /// Fetches all RoleTrees on a server
        /// </summary>
        public Task<IEnumerable<SharedRoleTree>> GetRoleTreesAsync()
        {
            return Task.Run(async () =>
            {
                var trees = await AdminSession.BasicAdminSession.GetRoleTrees();

                return trees ?? Enumerable.Empty<SharedRoleTree>();
            });
        }

        /// <summary>
        /// Any call raises ProgrammerSanityException, so opening an object version is not supported
        /// through this presenter.
        /// </summary>
        protected override void PerformOpenObjectVersion(Guid objectIdentifier, Guid versionIdentifier, string name,
            int versionNumber, Task<string> dataLoadTask)
        {
            //this should only be called by context object, as we don't have any versioning from the monitoring designer
            throw new ProgrammerSanityException("Morgan said this would't be calld.");
        }

        public Task<List<SharedHelpRequest>> GetHelpRequests()
        {
            // Unlike the profile and role-tree fetches, a null result is passed through as is.
            return Task.Run(() => AdminSession.BasicAdminSession.GetHelpRequests());
        }

        public Task<bool> SaveHelpRequestAsync(SharedHelpRequest configuration)
        {
            // GetValueOrDefault turns a null answer into false, so false covers both a refused
            // save and no answer at all; for example, a null result yields false.
            return Task.Run(async () => (await AdminSession.BasicAdminSession.SaveHelpRequest(configuration)).GetValueOrDefault());
        } 
        
        public Task<bool> DeleteHelpRequestAsync(SharedHelpRequest helpRequest)
        {
            return Task.Run(async () => (await AdminSession.BasicAdminSession.DeleteHelpRequest(helpRequest)).GetValueOrDefault());
        }

        /// <summary>
        /// Reports false when the server answers null, the same way the other help-request actions
        /// do.
        /// </summary>
        public Task<bool> TakeOverHelpRequest(SharedHelpRequest helpRequest)
        {
            return Task.Run(async () => (await AdminSession.BasicAdminSession.TakeOverHelpRequest(helpRequest)).GetValueOrDefault());
        }

        public Task<bool> SetHelpRequestInProgressAsync(SharedHelpRequest helpRequest)
        {
            return Task.Run(async () => (await AdminSession.BasicAdminSession.SetHelpRequestInProgress(helpRequest)).GetValueOrDefault());
        }
    }
}
