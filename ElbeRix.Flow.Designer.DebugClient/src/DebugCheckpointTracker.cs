/*
 * Accepts checkpoint reports from the workflow engine during a debug run and discards them,
 * completing at once without recording anything.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;

namespace ElbeRix.Flow.Designer.DebugClient
{
    class DebugCheckpointTracker : ICheckpointTracker
    {
        public System.Threading.Tasks.Task ReportCheckpoint(System.Guid workflowIdentity, string title, string detailText)
        {
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
