/*
 * Receives log point and workflow end events from the engine during debug runs and ignores them.
 * Both methods only await an already completed task, so they finish synchronously and none of the
 * variables, login, start time or identities is kept.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public class DebugLogPointReceiver : IEventReceiver
    {
        public async System.Threading.Tasks.Task RegisterLogPoint(System.Guid executionIdentifier, System.Guid workflowIdentifier, string name, IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> variables, bool fromOfflineLane)
        {
            await System.Threading.Tasks.Task.CompletedTask;
        }
        
        public async System.Threading.Tasks.Task RegisterEndWorkflow(System.Guid executionIdentifier, System.Guid workflowIdentifier, System.DateTime startTime, string login,
            System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> variables, System.Guid? processIdentity)
        {
            await System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
