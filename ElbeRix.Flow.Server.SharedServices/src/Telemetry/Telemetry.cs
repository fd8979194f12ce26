/*
 * Sends workflow start and end events to a telemetry tracker, tagged with the installation key.
 * Both public methods go through one private method that drops the event when it cannot be
 * attributed to an installation.
 */
#region references

using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

#endregion

namespace ElbeRix.Flow.Server.SharedServices.Telemetry
{
    public class Telemetry : ITelemetry
    {
        private ITelemetryTracker Tracker;
        private Guid InstallationKey = Guid.Empty;

        public Telemetry(ITelemetryTracker tracker, Guid installationKey)
        {
            Tracker = tracker;
            InstallationKey = installationKey;
        }

        /// <summary>
        /// Produces an event named "WorkFlowStart".
        /// </summary>
        public void TrackWorkflowStart(SharedWorkflowEvent workflowEvent, Guid workflowId)
        {
            TrackWorkFlow(workflowEvent, workflowId, "Start");
        }

        public void TrackWorkflowEnd(SharedWorkflowEvent workflowEvent, Guid workflowId)
        {
            TrackWorkFlow(workflowEvent, workflowId, "End");
        }

        /// <summary>
        /// The startstop value is appended to "WorkFlow", so "End" becomes "WorkFlowEnd".
        /// </summary>
        private void TrackWorkFlow(SharedWorkflowEvent workflowEvent, Guid workflowId, string startstop)
        {
            // A null event or an empty installation key means nothing is sent and no exception is
            // raised, so callers never need to check either one first.
            if (workflowEvent == null || InstallationKey == Guid.Empty)
            {
                return;
            }

            // Every event carries the same five string properties: installation, execution
            // identity, executing user, workflow name and workflow id.
            Tracker.TrackEvent("WorkFlow" + startstop, new Dictionary<string, string>
            {
                {"environment", InstallationKey.ToString()},
                {"executionId", workflowEvent.ExecutionIdentity.ToString()},
                {"user", workflowEvent.ExecutingUser},
                {"workflow", workflowEvent.WorkflowName},
                {"workflowId", workflowId.ToString()}
            });
        }
    }
}
