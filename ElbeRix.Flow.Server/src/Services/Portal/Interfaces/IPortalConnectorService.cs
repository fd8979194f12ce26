/*
 * Portal access to connector information. It lists the database connectors for a login, finds one
 * by name, and returns all connector configurations. It also adds a login's user configuration to
 * a given list and returns a list.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Portal;

namespace ElbeRix.Flow.Server.Services.Portal.Interfaces
{
    public interface IPortalConnectorService
    {
        IEnumerable<SharedPortalConnectorInfo> GetDatabaseConnectors(string login);

        SharedPortalConnectorInfo GetDatabaseConnectorByName(string login, string connectorName);

        List<SharedPortalConnectorInfo> GetConnectorConfigurations();

        List<SharedPortalConnectorInfo> AddUserConfiguration(List<SharedPortalConnectorInfo> portalConnectorInfos,
            string login);
    }
}
