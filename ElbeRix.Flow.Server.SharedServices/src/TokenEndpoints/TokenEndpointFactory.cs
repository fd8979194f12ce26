/*
 * Picks and builds the token endpoint matching the configured sync source, and builds the OpenID
 * endpoint from stored configuration. Each call creates a new endpoint object.
 */
using System;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.SharedServices.TokenEndpoints
{
    public class TokenEndpointFactory : ITokenEndpointFactory
    {
        private readonly IAdSyncSource _adSyncSource;
        private readonly IOpenIdConfigurationSource _openIdConfigurationSource;
        private readonly ISyncService _syncService;
        private readonly IUserService _userService;

        public TokenEndpointFactory(IAdSyncSource adSyncSource, IOpenIdConfigurationSource openIdConfigurationSource,
            ISyncService syncService, IUserService userService)
        {
            _adSyncSource = adSyncSource;
            _openIdConfigurationSource = openIdConfigurationSource;
            _syncService = syncService;
            _userService = userService;
        }

        /// <summary>
        /// Only AzureActiveDirectory gets special handling; every other sync source, whatever the
        /// client type, falls back to the on-premises Active Directory endpoint.
        /// </summary>
        public ITokenEndpoint GetEndpoint(SharedClientType clientType, SharedSyncSource sharedSyncSource)
        {
            if (sharedSyncSource == SharedSyncSource.AzureActiveDirectory)
            {
                var azureConfig = _adSyncSource.GetAdAzureConfigOrNull();
                // When no Azure configuration is stored, the domain is left out of login names.
                return new AzureActiveDirectoryEndpoint(_userService, azureConfig?.IncludeDomain ?? false, new NullLoggingService());
            }

            return new ActiveDirectoryEndpoint(_syncService);
        }

        /// <summary>
        /// Each call builds a new OpenIdEndpoint, so its discovery configuration manager, and the
        /// caching that comes with it, is not shared between calls.
        /// </summary>
        public IOpenIdEndpoint GetOpenIdEndpoint()
        {
            var configuration = _openIdConfigurationSource.GetConfigurationOrNull();
            if (configuration == null)
            {
                // A missing configuration throws instead of returning null, unlike the
                // Get...OrNull sources it reads from.
                throw new ArgumentException("No config");
            }

            return new OpenIdEndpoint(configuration, _userService);
        }
    }
}
