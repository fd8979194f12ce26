using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Service that syncs Flow users with an external ad sync system.
  /// </summary>
  public interface ISyncService
  {
    /// <summary>
    /// Gets AdSync configurations.
    /// </summary>
    /// <param name="sharedSyncSource"><see cref="SharedSyncSource"/> to get configurations for.</param>
    List<SharedAdSyncConfig> GetAdSyncConfigs(SharedSyncSource sharedSyncSource);

    /// <summary>
    /// Saves ad sync configurations.
    /// </summary>
    /// <param name="sharedSyncSource"><see cref="SharedSyncSource"/> that we want to save for.</param>
    bool? SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, IEnumerable<SharedAdSyncConfig> configs);

    /// <summary>
    /// Gets active directory groups for 
    /// </summary>
    Task<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroups(SharedSyncSource syncSource);

    /// <summary>
    /// Returns the Azure AD sync configuration in its shared form.
    /// </summary>
    SharedAdAzureConfig GetAdAzureConfig();

    /// <summary>
    /// Returns the LDAP sync configuration in its shared form. GetAdLdapConfigForContext returns
    /// the server form.
    /// </summary>
    SharedAdLdapConfig GetAdLdapConfig();

    /// <summary>
    /// Gets ADLdap Config
    /// </summary>
    ServerAdLdapConfig GetAdLdapConfigForContext();

    /// <summary>
    /// Saves AD azure config.
    /// </summary>
    /// <param name="sharedAdAzureConfig"><see cref="SharedAdAzureConfig"/> to save.</param>
    bool? SaveAdAzureConfig(SharedAdAzureConfig sharedAdAzureConfig);

    /// <summary>
    /// Saves Ad Ldap Config.
    /// </summary>
    /// <param name="sharedAdLdapConfig"><see cref="SharedAdLdapConfig"/> to save.</param>
    bool? SaveAdLdapConfig(SharedAdLdapConfig sharedAdLdapConfig);

    /// <summary>
    /// Synchronize users with a external user source.
    /// </summary>
    /// <param name="syncSource"><see cref="SharedSyncSource"/> that will be used when synchronizing uers.</param>
    Task<bool> Sync(SharedSyncSource syncSource);

    /// <summary>
    /// Determines if enough time had passed since the last sync run.
    /// </summary>
    bool TimeToRun(DateTime dateTime, SharedSyncSourceBase config);

    /// <summary>
    /// Updates time stamp for given <see cref="SharedSyncSource"/>
    /// </summary>
    void UpdateTimeStamp(SharedSyncSource sharedSyncSource);
  }
}
