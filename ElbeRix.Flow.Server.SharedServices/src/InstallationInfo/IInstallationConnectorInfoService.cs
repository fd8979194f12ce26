/*
 * Supplies a list of installation information entries for custom connectors, typed by the
 * customer-installation data contract.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.InstallationInfo
{
    public interface IInstallationConnectorInfoService
    {
        /// <summary>
        /// Gets the connectors(custom) installation information.
        /// </summary>
        /// <returns></returns>
        List<ServerInstallationConnectorInfo> GetConnectorInfos();
    }
}
