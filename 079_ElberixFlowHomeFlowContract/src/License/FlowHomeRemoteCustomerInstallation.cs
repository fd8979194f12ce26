using System;
using System.Collections.Generic;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation;
using Elberix.FlowHome.Flow.Contract.Communication.Interfaces;
using Elberix.FlowHome.Flow.Contract.Communication;
using Microsoft.Extensions.Logging;

namespace Elberix.FlowHome.Flow.Contract.License
{
    /// <summary>ICustomerInstallation over the FlowHome service.</summary>
    public class FlowHomeRemoteCustomerInstallation : FlowHomeRemoteClient, ICustomerInstallation
    {
        public FlowHomeRemoteCustomerInstallation(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
        {
        }

        public FlowHomeResponse<bool> UpdateServerInstallationInfo(FlowHomeUpdateServerInstallationInfoRequest request) => Post<bool>("UpdateServerInstallationInfo", request);
        public FlowHomeResponse<bool> UpdatePortalInstallationInfo(FlowHomeUpdatePortalInstallationInfoRequest request) => Post<bool>("UpdatePortalInstallationInfo", request);
        public FlowHomeResponse<bool> UpdatePortal2InstallationInfo(FlowHomeUpdatePortal2InstallationInfoRequest request) => Post<bool>("UpdatePortal2InstallationInfo", request);
        public FlowHomeResponse<bool> UpdateWebClientInstallationInfo(FlowHomeUpdateWebClientInstallationInfoRequest request) => Post<bool>("UpdateWebClientInstallationInfo", request);
    }
}
