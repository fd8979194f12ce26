/*
 * Defines the key that identifies a run record, the workflow id and connector task id joined by a
 * pipe. It also folds a single update tuple into a state dictionary keyed that way.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.UpgradeCompanion.Persistence;

public static class ExecutionRunStateExtensions
{
    /// <summary>
    /// The version is not part of the key, so runs of different versions of one workflow merge into
    /// one record that keeps the last version applied.
    /// </summary>
    public static string CreateKey(Guid workflowId, string connectorTaskId) =>
        $"{workflowId}|{connectorTaskId}";

    public static void Update(this Dictionary<string, ExecutionRun> state,
        (Guid WorkflowId, Guid WorkflowVersion, string Login, SharedClientType DeviceType, string ConnectorTaskId,
            bool HasUserAgent) update)
    {
        var key = CreateKey(update.WorkflowId, update.ConnectorTaskId);
        // An existing record is updated in place and stored back under the same key; otherwise a
        // new record is created with this update counted once.
        if (state.TryGetValue(key, out var existing))
        {
            state[key] = existing.UpdateRuns(update.DeviceType, update.HasUserAgent)
                .AddUser(update.Login)
                .ReplaceWorkflowVersion(update.WorkflowVersion);
        }
        else
        {
            state[key] = ExecutionRun.Create(update.WorkflowId, update.WorkflowVersion, update.Login, update.DeviceType,
                update.ConnectorTaskId, update.HasUserAgent);
        }
    }
}
