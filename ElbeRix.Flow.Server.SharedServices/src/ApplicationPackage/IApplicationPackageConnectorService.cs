/*
 * Looks up the connectors tied to one application package for a sitting, and resolves portal tab
 * connector information from a list of connector names.
 */
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    public interface IApplicationPackageConnectorService
    {
        List<SharedApplicationPackageConnector> GetApplicationPackageConnectors(ServerSitting sitting, Guid appPackageId);

        List<ServerPortalTabConnectorInfo> GetPortalTabsConnectorInfos(List<string> portalConnectorNames);
    }
}
