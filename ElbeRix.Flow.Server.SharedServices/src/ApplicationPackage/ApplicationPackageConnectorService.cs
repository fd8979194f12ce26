/*
 * Looks up connector data for application packages and for portal tabs, drawing on two sources.
 * One path reads a package configuration through the package service and returns its connector
 * configurations. The other matches the requested connector names against the connectors the
 * connector source reports, and pairs each name it finds with that connector's species. Both paths
 * return a list in every case rather than null, so callers can iterate without checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    public class ApplicationPackageConnectorService : IApplicationPackageConnectorService
    {
        private readonly IApplicationPackageService _applicationPackageService;
        private readonly IConnectorSource _connectorSource;

        public ApplicationPackageConnectorService(
            IConnectorSource connectorSource,
            IApplicationPackageService applicationPackageService)
        {
            _connectorSource = connectorSource;
            _applicationPackageService = applicationPackageService;
        }

        public List<SharedApplicationPackageConnector> GetApplicationPackageConnectors(
            ServerSitting sitting,
            Guid appPackageId)
        {
            // A null result means the package has no stored configuration; the next check turns
            // this into an empty list instead of failing.
            var appPackageDc = _applicationPackageService.GetApplicationPackageConfigurationOrNull(sitting, appPackageId);

            if (appPackageDc == null)
            {
                return new List<SharedApplicationPackageConnector>();
            }

            // A null or empty connector list also yields a new empty list, so the caller never
            // receives null.
            if (appPackageDc.ConnectorConfigurations == null || !appPackageDc.ConnectorConfigurations.Any())
            {
                return new List<SharedApplicationPackageConnector>();
            }

            return appPackageDc.ConnectorConfigurations;
        }

        public List<ServerPortalTabConnectorInfo> GetPortalTabsConnectorInfos(List<string> portalConnectorNames)
        {
            // Null input is treated as no names requested, which gives an empty result.
            if (portalConnectorNames == null)
            {
                portalConnectorNames = new List<string>();
            }

            var envConnectors = _connectorSource.GetConnectors();

            var portalTabConnectorInfos = new List<ServerPortalTabConnectorInfo>();

            foreach (string portalConnectorName in portalConnectorNames)
            {
                // Names are compared with case-sensitive string equality, and the first connector
                // with that name wins. A missing connector gives null through the ?. operator and
                // is skipped. For example, requesting ["A","B"] when only A exists yields one
                // entry for A. Duplicate names in the input give duplicate entries, in input
                // order.
                string species = envConnectors
                    .FirstOrDefault(envConnector => envConnector.Name == portalConnectorName)?.Species;

                if (species != null)
                {
                    portalTabConnectorInfos.Add(new ServerPortalTabConnectorInfo()
                    {
                        ConnectorName = portalConnectorName,
                        Species = species
                    });
                }
            }


            return portalTabConnectorInfos;
        }
    }
}
