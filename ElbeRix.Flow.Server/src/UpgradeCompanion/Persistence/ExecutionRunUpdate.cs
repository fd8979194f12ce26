/*
 * Carries one queued run observation and applies it to a state dictionary keyed by workflow id and
 * connector task id. It either bumps the existing record's counters, login set and version, or
 * creates a new record from this observation.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.UpgradeCompanion.Persistence;

public class ExecutionRunUpdate(
    Guid workflowId,
    Guid workflowVersion,
    string login,
    SharedClientType deviceType,
    string connectorTaskId, 
    bool hasUserAgent)
{
    public void AddToState(Dictionary<string, ExecutionRun> state)
    {
        var key = ExecutionRunStateExtensions.CreateKey(workflowId, connectorTaskId);
        if (state.TryGetValue(key, out var existing))
        {
            state[key] = existing.UpdateRuns(deviceType, hasUserAgent)
                .AddUser(login)
                .ReplaceWorkflowVersion(workflowVersion);
        }
        else
        {
            state[key] = ExecutionRun.Create(workflowId, workflowVersion, login, deviceType, connectorTaskId,
                hasUserAgent);
        }
    }
}
