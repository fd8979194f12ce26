using ElbeRix.Flow.Communication.DC;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.UpgradeCompanion
{
    /// <summary>
    /// Interface for the Upgrade Companion service
    /// </summary>
    public interface IUpgradeCompanionService
    {
        /// <summary>
        /// Logs a workflow run
        /// </summary>
        /// <param name="workflowId">Id for the run workflow</param>
        /// <param name="workflowVersion">Version that was run</param>
        /// <param name="login">The user who ran the workflow (if any)</param>
        /// <param name="deviceType">Device from which the run originated</param>
        /// <param name="connectorTaskId">The connectorTaskUniqueId, if applicable</param>
        /// <param name="hasUserAgent">Whether the request had a user-agent or not</param>
        void Log(Guid workflowId, Guid workflowVersion, string login, SharedClientType deviceType, string connectorTaskId, bool hasUserAgent);

        /// <summary>
        /// Pushes all cached data to FlowHome using the /application/cache endpoint
        /// </summary>
        /// <returns></returns>
        Task<bool> PushToServer();
    }
}
