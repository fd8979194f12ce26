/*
 * Declares reads and writes of directory sync settings, reached through
 * IServerDataSource.AdSyncSource. One LDAP and one Azure connection config are each read as a
 * nullable value and saved with a bool? result. Lists of sync configs and a last-sync timestamp
 * are kept per SharedSyncSource value.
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
    /// Directory synchronisation settings: the LDAP and Azure AD connections, the sync configurations
    /// per source and the time of the last sync.
    /// </summary>
    public interface IAdSyncSource
    {
        ServerAdLdapConfig? GetAdLdapConfigOrNull();
        bool? SaveLdapConfig(ServerAdLdapConfig config);
        ServerAdAzureConfig? GetAdAzureConfigOrNull();
        bool? SaveAzureConfig(ServerAdAzureConfig config);
        /// <summary>
        /// Configs are fetched and saved as a whole set for one sync source, not one config at a
        /// time.
        /// </summary>
        IEnumerable<ServerAdSyncConfig> GetConfigs(SharedSyncSource syncSource);
        bool? SaveConfigs(SharedSyncSource syncSource, IEnumerable<ServerAdSyncConfig> configs);
        /// <summary>
        /// The timestamp is passed as a string, not a DateTime, so this signature enforces no
        /// format.
        /// </summary>
        void SaveTimestamp(SharedSyncSource syncSource, string timestamp);
    }
}
