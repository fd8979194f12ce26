using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.ComponentInstallation;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the ComponentInstallationInfo calls, implemented by the server and called by its clients.</summary>
    public interface IComponentInstallationInfoServer
    {
        Task<FlowServerResponse<bool>> UpdatePortalInstallationInfo(SharedComponentInstallationUpdatePortalInfo updatePortalInfo);
        Task<FlowServerResponse<bool>> UpdatePortal2InstallationInfo(SharedComponentInstallationUpdatePortal2Info updatePortalInfo);
        Task<FlowServerResponse<bool>> UpdateWebClientInstallationInfo(SharedComponentInstallationUpdateWebClientInfo updateWebClientInfo);
    }
}
