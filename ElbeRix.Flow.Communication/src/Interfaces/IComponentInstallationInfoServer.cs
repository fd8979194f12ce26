using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.ComponentInstallation;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the component installation info calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IComponentInstallationInfoServer
    {
        Task<FlowServerResponse<bool>> UpdatePortalInstallationInfo(SharedComponentInstallationUpdatePortalInfo updatePortalInfo);
        Task<FlowServerResponse<bool>> UpdatePortal2InstallationInfo(SharedComponentInstallationUpdatePortal2Info updatePortalInfo);
        Task<FlowServerResponse<bool>> UpdateWebClientInstallationInfo(SharedComponentInstallationUpdateWebClientInfo updateWebClientInfo);
    }
}
