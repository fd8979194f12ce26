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
    /// Counts the user tasks run, for the licence usage.
    /// </summary>
    public interface ITaskCounterSource
    {
        /// <summary>Records the task once; a task already recorded for the same execution and bucket is not counted again.</summary>
        void EnsureTaskRegistered(ServerTaskRecord record);

        /// <summary>Number of tasks recorded from inclusiveStart up to, not including, exclusiveEnd.</summary>
        int CountTasks(DateTime inclusiveStart, DateTime exclusiveEnd);
    }
}
