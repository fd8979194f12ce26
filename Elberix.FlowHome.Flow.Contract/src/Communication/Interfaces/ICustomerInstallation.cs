/*
 * Contract for reporting installation info of the server, Portal, Portal2 and web client to
 * FlowHome, each through its own request type and a bool-valued FlowHomeResponse.
 */
using System;
using System.Collections.Generic;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation;

namespace Elberix.FlowHome.Flow.Contract.Communication.Interfaces
{
    /// <summary>Reports where the components of an installation run.</summary>
    public interface ICustomerInstallation
    {
        /// <summary>
        /// Callers check IsFailure before reading the bool Result.
        /// </summary>
        FlowHomeResponse<bool> UpdateServerInstallationInfo(FlowHomeUpdateServerInstallationInfoRequest request);
        FlowHomeResponse<bool> UpdatePortalInstallationInfo(FlowHomeUpdatePortalInstallationInfoRequest request);
        FlowHomeResponse<bool> UpdatePortal2InstallationInfo(FlowHomeUpdatePortal2InstallationInfoRequest request);
        FlowHomeResponse<bool> UpdateWebClientInstallationInfo(FlowHomeUpdateWebClientInstallationInfoRequest request);
    }
}
