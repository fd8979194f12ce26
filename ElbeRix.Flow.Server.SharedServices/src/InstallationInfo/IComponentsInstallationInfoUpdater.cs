/*
 * Reports installation details for the portal, the second portal and the web client; each call
 * returns a success flag.
 */
using ElbeRix.Flow.Communication.DC.ComponentInstallation;

namespace ElbeRix.Flow.Server.SharedServices.InstallationInfo
{
    public interface IComponentsInstallationInfoUpdater
    {
        bool SendPortalInfoToFlowHome(SharedComponentInstallationUpdatePortalInfo updatePortalInfo);
        bool SendPortal2InfoToFlowHome(SharedComponentInstallationUpdatePortal2Info updatePortalInfo);
        bool SendWebClientInfoToFlowHome(SharedComponentInstallationUpdateWebClientInfo updateWebClientInfo);
    }
}
