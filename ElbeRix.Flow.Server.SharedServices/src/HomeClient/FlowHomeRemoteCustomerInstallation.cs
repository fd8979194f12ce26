/*
 * Client for FlowHome that sends installation information for the server, the portal, portal2 and
 * the web client. Each call hands FlowHomeRemoteClient's Post its own method name and the request
 * and returns the FlowHomeResponse<bool> unchanged.
 */
using Elberix.FlowHome.Flow.Contract.Communication;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation;
using Elberix.FlowHome.Flow.Contract.Communication.Interfaces;
using Microsoft.Extensions.Logging;

namespace ElbeRix.Flow.Home.Client.CustomerInstallation
{
    /// <summary>Reports installation info to FlowHome (the licence/installation server).</summary>
    public class FlowHomeRemoteCustomerInstallation : FlowHomeRemoteClient, ICustomerInstallation
    {
        /// <summary>
        /// Address and logger go straight to the base constructor; nothing else is set up here.
        /// </summary>
        public FlowHomeRemoteCustomerInstallation(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
        {
        }

        /// <summary>
        /// nameof keeps the operation name in step with the method, so renaming a method also
        /// changes the name passed to Post.
        /// </summary>
        public FlowHomeResponse<bool> UpdateServerInstallationInfo(FlowHomeUpdateServerInstallationInfoRequest request) => Post<bool>(nameof(UpdateServerInstallationInfo), request);

        public FlowHomeResponse<bool> UpdatePortalInstallationInfo(FlowHomeUpdatePortalInstallationInfoRequest request) => Post<bool>(nameof(UpdatePortalInstallationInfo), request);

        public FlowHomeResponse<bool> UpdatePortal2InstallationInfo(FlowHomeUpdatePortal2InstallationInfoRequest request) => Post<bool>(nameof(UpdatePortal2InstallationInfo), request);

        public FlowHomeResponse<bool> UpdateWebClientInstallationInfo(FlowHomeUpdateWebClientInstallationInfoRequest request) => Post<bool>(nameof(UpdateWebClientInstallationInfo), request);
    }
}
