/*
 * Chooses the directory backend for a sync. Azure_AD yields a Graph-based syncer whose client
 * authenticates through an AzureAuthenticationProvider sharing the injected token cache. Every
 * other source value yields an LDAP syncer over the stored LDAP configuration and the shared
 * directory searcher.
 */
using CacheManager.Core;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public class AdSyncerFactory : IAdSyncerFactory
    {
        private readonly IDirectorySearcherWrapper _directorySearchWrapper;
        private readonly string _additionalAzureAdSyncKeys;
        private readonly IAdSyncSource _adSyncSource;
        private readonly ICacheManager<TokenWrapper> _tokenWrapperCache;
        public AdSyncerFactory(string additionalAzureAdSyncKeys, IAdSyncSource adSyncSource, 
            ICacheManager<TokenWrapper> tokenWrapperCache, IDirectorySearcherWrapper directorySearchWrapper)
        {
            _additionalAzureAdSyncKeys = additionalAzureAdSyncKeys;
            _adSyncSource = adSyncSource;
            _tokenWrapperCache = tokenWrapperCache;
            _directorySearchWrapper = directorySearchWrapper;
        }
        public IAdSyncer GetAdSyncer(SharedSyncSource sharedSyncSource)
        {
            if (sharedSyncSource == SharedSyncSource.Azure_AD)
            {
                // This config may be null; the provider then reports its config as not OK, and
                // IncludeDomain falls back to false.
                var serverAdAzureConfig = _adSyncSource.GetAdAzureConfigOrNull();
                var azureAuthenticationProvider = new AzureAuthenticationProvider(serverAdAzureConfig, _tokenWrapperCache);
                return new
                    AzureAdSyncer(_additionalAzureAdSyncKeys, azureAuthenticationProvider, new Microsoft.Graph.GraphServiceClient(azureAuthenticationProvider), serverAdAzureConfig?.IncludeDomain ?? false);
            }
            else
            {
                var ldapConfig = _adSyncSource.GetAdLdapConfigOrNull();
                if (ldapConfig == null)
                {
                    // Without a stored LDAP configuration, one made of empty strings, false and
                    // zeros is passed, so the resource context creator never receives null.
                    ldapConfig = new ServerAdLdapConfig("", "", "", false, 0, 0, "");
                }
                return new AdSyncer(new AdResourceContextCreator(ldapConfig, _directorySearchWrapper));
            }
        }
    }
}
