/*
 * Records a server task for a login, workflow, execution and bucket through the given task counter
 * source, stamped with the local current time.
 */
namespace ElbeRix.Flow.Server.Services
{
    using System;
    using ElbeRix.Flow.Server.DataSource;
    using ElbeRix.Flow.Server.DataSource.Sources;
    using ElbeRix.Flow.Server.DC;

    internal static class TaskCounterService
    {
        public static void EnsureRegistered(ITaskCounterSource taskCounterSource, string login, Guid workflowIdentity, Guid executionIdentity, int bucket)
        {
            taskCounterSource.EnsureTaskRegistered(new ServerTaskRecord(login, workflowIdentity, executionIdentity, bucket, DateTime.Now));
        }
    }
}
