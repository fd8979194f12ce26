/*
 * Answers licensing questions from the server license's usage rights: which application ids are
 * licensed, which installed packages match them, and whether a configured connector may be used. A
 * connector whose species appears in the license must match its type and assembly names and be
 * licensed. Any other connector counts as custom and must pass the custom-connector licence, be
 * marked custom, and avoid every type and assembly name the license lists.
 */
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class ServerLicenseService : IServerLicenseService
    {        
        private readonly IApplicationPackageService _applicationPackageService;
        private readonly IServerLicense _serverLicense;

        public ServerLicenseService(
            IApplicationPackageService applicationPackageService,
            IServerLicense serverLicense)
        {            
            _applicationPackageService = applicationPackageService;
            _serverLicense = serverLicense;
        }

        public virtual IEnumerable<Guid> GetLicensedAppsIds()
        {
            // When the usage rights or the app list is null, this returns null rather than an
            // empty sequence.
            var licenseAppInfos = _serverLicense.ServerUsageRights?.LicenseAppsInfos;

            return licenseAppInfos?.Select(app => app.AppId);
        }

        public virtual IEnumerable<DC.ApplicationPackage.ServerApplicationPackage> GetLicensedApplications(IEnumerable<Guid> licensedApplicationIds)
        {
            var applications = _applicationPackageService.GetApplicationPackageBasics();
            if (applications == null)
            {
                return null;
            }

            // Filtering is deferred. licensedApplicationIds is enumerated once per package when
            // the result is read, so it must not be null.
            return applications.Where(app => licensedApplicationIds.Contains(app.Identifier));
        }

        public string LicenseError(XmlConnectorInfo xmlConnectorInfo)
        {
            // The license entry is matched by species, and the first match wins.
            var connectorInfo = _serverLicense.ServerUsageRights?.LicenseConnectorInfos?.FirstOrDefault(i => i.Species == xmlConnectorInfo.Species);

            if (connectorInfo != null)
            {
                // Service connectors skip the type and assembly comparison, so only the licensed
                // flag decides for them.
                if (!xmlConnectorInfo.IsService && (xmlConnectorInfo.TypeName != connectorInfo.ConnectorTypeName || xmlConnectorInfo.AssemblyName != connectorInfo.ConnectorAssemblyName))
                {
                    return $"Configuration error for connector { xmlConnectorInfo.DisplayName}. Incorrect type or assembly name.";
                }                

                if (!connectorInfo.IsLicensed)
                {
                    return $"Connector {xmlConnectorInfo.DisplayName} is unlicensed.";
                }                

                return null;
            }

            // The custom licence is checked before the IsCustom flag. An unlicensed server
            // therefore reports this message even for a connector that isn't marked custom.
            if (!IsCustomConnectorLicensed(_serverLicense.ServerUsageRights))
            {
                return "Custom connector is unlicensed.";
            }

            if (!xmlConnectorInfo.IsCustom)
            {
                return $"Configuration error for connector {xmlConnectorInfo.DisplayName}. Must be defined as custom connector.";
            }

            // A type name is reserved if any license entry of any species uses it. The same rule
            // applies to assembly names below.
            if (_serverLicense.ServerUsageRights?.LicenseConnectorInfos?.FirstOrDefault(c => c.ConnectorTypeName == xmlConnectorInfo.TypeName) != null)
            {
                return $"Configuration error for connector {xmlConnectorInfo.DisplayName}. Reserved type name.";
            }            

            if (_serverLicense.ServerUsageRights?.LicenseConnectorInfos?.FirstOrDefault(c => c.ConnectorAssemblyName == xmlConnectorInfo.AssemblyName) != null)
            {
                return $"Configuration error for connector {xmlConnectorInfo.DisplayName}. Reserved assembly name.";
            }

            return null;
        }

        private static bool IsCustomConnectorLicensed(FlowServerUsageRights usageRights)
        {
            // Requires an entry with species "CustomConnector" and IsLicensed set. Null usage
            // rights or a null connector list give false.
            return usageRights?.LicenseConnectorInfos?.FirstOrDefault(c => c.Species == "CustomConnector" && c.IsLicensed) != null;
        }
    }
}
