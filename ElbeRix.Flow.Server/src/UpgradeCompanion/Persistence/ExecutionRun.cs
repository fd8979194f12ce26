/*
 * Records, per workflow and connector task, which logins ran it, the latest workflow version
 * applied and how many runs came from each client type. The mutating methods return the same
 * instance so updates can be chained. Create builds a first record holding one login and one
 * counted run.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.UpgradeCompanion.Persistence;

public class ExecutionRun
{
    public Guid WorkflowId { get; set; }
    public Guid WorkflowVersion { get; set; }
    public string ConnectorTaskId { get; set; }
    /// <summary>
    /// Being a set, a login that runs again is not stored twice, so its size counts distinct users.
    /// </summary>
    public HashSet<string> Logins { get; set; }
    public int IOSRuns { get; set; }
    public int AndroidRuns { get; set; }
    public int NGWebRuns { get; set; }
    public int OldWebRuns { get; set; }
    public int MachineRuns { get; set; }
    public int PortalRuns { get; set; }

    /// <summary>
    /// Private, so new records come from Create, which also counts the first run and sets the
    /// version.
    /// </summary>
    private ExecutionRun(Guid workflowId, string connectorTaskId, string login)
    {
        WorkflowId = workflowId;
        ConnectorTaskId = connectorTaskId;
        Logins = [login];
    }

    /// <summary>
    /// Leaves Logins null and every counter at zero, so AddUser needs Logins assigned first.
    /// </summary>
    public ExecutionRun()
    {
    }

    public ExecutionRun AddUser(string login)
    {
        Logins.Add(login);
        return this;
    }

    public ExecutionRun UpdateRuns(SharedClientType deviceType, bool hasUserAgent)
    {
        var type = deviceType;

        // Web runs split on hasUserAgent: with a user agent they count toward NGWebRuns, without
        // one toward OldWebRuns. A client type with no case here changes no counter, but the
        // method still returns this.
        switch (type)
        {
            case SharedClientType.Android:
                AndroidRuns += 1;
                break;
            case SharedClientType.Ios:
                IOSRuns += 1;
                break;
            case SharedClientType.Web:
                if (hasUserAgent)
                {
                    NGWebRuns += 1;
                }
                else
                {
                    OldWebRuns += 1;
                }

                break;
            case SharedClientType.Device:
                MachineRuns += 1;
                break;
            case SharedClientType.Portal:
                PortalRuns += 1;
                break;
        }

        return this;
    }

    public ExecutionRun ReplaceWorkflowVersion(Guid workflowVersion)
    {
        WorkflowVersion = workflowVersion;
        return this;
    }

    public static ExecutionRun Create(Guid workflowId, Guid workflowVersion, string login, SharedClientType deviceType,
        string connectorTaskId, bool hasUserAgent)
    {
        var existingRun = new ExecutionRun(workflowId, connectorTaskId, login);
        // For example, Create(id, v2, "a", Web, "t", false) yields Logins {a}, OldWebRuns 1 and
        // WorkflowVersion v2.
        return existingRun.UpdateRuns(deviceType, hasUserAgent).ReplaceWorkflowVersion(workflowVersion);
    }
}
