/*
 * Forwards portal, second portal and web client installation updates to an injected updater and
 * wraps each boolean it returns in an already completed FlowServerResponse task.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.ComponentInstallation;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.SharedServices.InstallationInfo;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    public class ComponentInstallationInfoServer : IComponentInstallationInfoServer
    {
        /// <summary>
        /// Set once in the constructor and never reassigned; all three update methods call through
        /// it.
        /// </summary>
        private IComponentsInstallationInfoUpdater ComponentsInstallationInfoUpdater { get; }

        public ComponentInstallationInfoServer(IComponentsInstallationInfoUpdater componentsInstallationInfoUpdater)
        {
            ComponentsInstallationInfoUpdater = componentsInstallationInfoUpdater;
        }

        public Task<FlowServerResponse<bool>> UpdatePortalInstallationInfo(SharedComponentInstallationUpdatePortalInfo updatePortalInfo)
        {
            // There is no exception handling, so a failure inside the updater propagates to the
            // caller instead of becoming a false result.
            return Task.FromResult<FlowServerResponse<bool>>(ComponentsInstallationInfoUpdater.SendPortalInfoToFlowHome(updatePortalInfo));
        }

        public Task<FlowServerResponse<bool>> UpdatePortal2InstallationInfo(SharedComponentInstallationUpdatePortal2Info updatePortalInfo)
        {
            return Task.FromResult<FlowServerResponse<bool>>(ComponentsInstallationInfoUpdater.SendPortal2InfoToFlowHome(updatePortalInfo));
        }

        public Task<FlowServerResponse<bool>> UpdateWebClientInstallationInfo(SharedComponentInstallationUpdateWebClientInfo updateWebClientInfo)
        {
            return Task.FromResult<FlowServerResponse<bool>>(ComponentsInstallationInfoUpdater.SendWebClientInfoToFlowHome(updateWebClientInfo));
        }
    }
}
