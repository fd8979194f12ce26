/*
 * Declares read, save and delete of the OpenID configuration, reached through
 * IServerDataSource.OpenIdConfigurationSource; no member takes an identifier, so each call
 * addresses the one configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// The one OpenID configuration of the server.
    /// </summary>
    public interface IOpenIdConfigurationSource
    {
        /// <summary>
        /// The result is nullable, so callers must handle a store without a configuration.
        /// </summary>
        ServerUltimateOpenIdConfiguration? GetConfigurationOrNull();
        void SaveConfiguration(ServerUltimateOpenIdConfiguration configuration);
        void DeleteOpenIdConfiguration();
    }
}
