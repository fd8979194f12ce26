/*
 * Exposes directory-sync operations by forwarding each call unchanged to the injected
 * ISyncService: group lookup, per-source sync configs, LDAP and Azure connection settings, running
 * a sync and the schedule check. It keeps no state of its own, so every result, null and exception
 * comes from the sync service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.SharedServices;

namespace ElbeRix.Flow.Server.Services;

public class AdSyncService(ISyncService syncService)
{
    /// <summary>
    /// ConfigureAwait(false) lets the continuation resume off the caller's synchronization context;
    /// the async wrappers add only this await over the sync service's task.
    /// </summary>
    public async Task<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroups(SharedSyncSource syncSource)
    {
        return await syncService.GetActiveDirectoryGroups(syncSource).ConfigureAwait(false);
    }

    public List<SharedAdSyncConfig> GetAdSyncConfigs(SharedSyncSource sharedSyncSource)
    {
        return syncService.GetAdSyncConfigs(sharedSyncSource);
    }

    public Boolean? SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, IEnumerable<SharedAdSyncConfig> configs)
    {
        return syncService.SaveAdSyncConfigs(sharedSyncSource, configs);
    }
    
    public async Task<Boolean?> Sync(SharedSyncSource syncSource)
    {
        return await syncService.Sync(syncSource).ConfigureAwait(false);
    }

    public Boolean? SaveAdLdapConfig(SharedAdLdapConfig sharedAdLdapConfig)
    {
        return syncService.SaveAdLdapConfig(sharedAdLdapConfig);
    }

    public SharedAdLdapConfig GetAdLdapConfig()
    {
        return syncService.GetAdLdapConfig();
    }

    public Boolean? SaveAdAzureConfig(SharedAdAzureConfig sharedAdAzureConfig)
    {
        return syncService.SaveAdAzureConfig(sharedAdAzureConfig);
    }

    public SharedAdAzureConfig GetAdAzureConfig()
    {
        return syncService.GetAdAzureConfig();
    }
    
    /// <summary>
    /// Whether a scheduled sync is due at the given moment is decided entirely by the sync service
    /// from the source's settings.
    /// </summary>
    public Boolean TimeToRun(DateTime dateTime, SharedSyncSourceBase config)
    {
        return syncService.TimeToRun(dateTime, config);
    }
}
