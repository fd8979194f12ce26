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
    /// System events waiting for, in or after processing, and the workflow configured for each event name.
    /// </summary>
    public interface IEventSource
    {
        /// <summary>The oldest event still awaiting processing, or null.</summary>
        SharedEvent? GetNewEvent();
        void SetEventStatus(Guid id, SharedEvent.EventStatus status, string? message = null);
        void RegisterEvent(SharedEvent sharedEvent);
        IEnumerable<SharedEventConfiguration> GetEventConfigurations();
        void SetEventConfiguration(SharedEventConfiguration configuration);

        /// <summary>Deletes events in this status older than the given number of days.</summary>
        void DeleteEvents(SharedEvent.EventStatus status, int daysToKeep);
    }
}
