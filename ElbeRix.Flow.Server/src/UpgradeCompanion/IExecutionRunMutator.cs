/*
 * Write side of the stored execution runs. It adds one run per workflow version, login, device
 * type and connector task, clears all runs, and freezes or unfreezes updates.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.UpgradeCompanion.Persistence;
using ElbeRix.Flow.Server.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.UpgradeCompanion
{
    public interface IExecutionRunMutator
    {
        ValueTask ClearAllRuns();
        void AddRun( Guid workflowId, Guid workflowVersion, string login, SharedClientType deviceType, string connectorTaskId, bool hasUserAgent );
        Task FreezeUpdates();
        void UnfreezeUpdates();
    }
}
