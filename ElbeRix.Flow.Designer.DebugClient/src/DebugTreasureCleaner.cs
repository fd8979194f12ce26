/*
 * Skips treasure cleanup after debug executions. Comb returns a completed task and leaves the
 * given treasures untouched, whatever execution or process ids are passed.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public class DebugTreasureCleaner : ITreasureCleaner
    {
        public System.Threading.Tasks.Task Comb(System.Guid executionId, System.Guid? processId, IEnumerable<Treasure> treasures)
        {
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
