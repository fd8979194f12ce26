using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Help requests raised on handed-over executions.
    /// </summary>
    public interface IHelpRequestSource
    {
        /// <summary>Stores a new request of the given sitting and returns its id.</summary>
        string RequestHelp(ServerHelpRequest helpRequest, Guid sittingKey);
        List<ServerHelpRequest> GetHelpRequests();
        ServerHelpRequest? GetHelpRequest(Guid handoverIdentity);
        bool? SaveHelpRequest(ServerHelpRequest helpRequest);

        /// <summary>Deletes the request; byUser marks a withdrawal by the requesting user.</summary>
        bool? DeleteHelpRequest(ServerHelpRequest helpRequest, bool byUser = false);
        bool? DeleteHelpRequestOnSessionClose(ServerHelpRequest helpRequest);
        void DeleteHelpRequestsForSitting(Guid sittingKey);
        Dictionary<Guid, SharedHelpRequestUpdatedProperties> GetExecutionHelpRequestUpdatedProperties(IEnumerable<Guid> ids);
    }
}
