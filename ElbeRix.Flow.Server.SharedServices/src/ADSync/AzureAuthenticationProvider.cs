/*
 * Supplies bearer tokens for Microsoft Graph requests, using the client-credentials flow for the
 * configured tenant and application. Each request first reads the token wrapper cached under one
 * fixed key. A new token is requested when that wrapper is missing, past its stored expiration, or
 * issued for a different configuration. The new wrapper is cached and then added as an
 * Authorization header.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using CacheManager.Core;
using Microsoft.Graph;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public class AzureAuthenticationProvider : IAzureAuthenticationProvider, IAuthenticationProvider
    {
        private const string AZURE_TOKEN = "AzureToken";
        private const string BEARER = "Bearer ";
        private const string AUTHORIZATION = "Authorization";
        private const string OAUTH_TOKEN = "/oauth2/token";
        /// <summary>
        /// Wrappers get a local expiration 58 minutes after acquisition; the token's own expiry is
        /// not consulted.
        /// </summary>
        private const int MINUTES_EXPIRATION = 58;

        private readonly ServerAdAzureConfig _serverAdAzureConfig;
        private readonly ICacheManager<TokenWrapper> _tokenWrapperCache;
        public AzureAuthenticationProvider(ServerAdAzureConfig serverAdAzureConfig, ICacheManager<TokenWrapper> tokenWrapperCache)
        {
            _serverAdAzureConfig = serverAdAzureConfig;
            _tokenWrapperCache = tokenWrapperCache;
        }

        public bool HasOkConfig()
        {
            return _serverAdAzureConfig != null && _serverAdAzureConfig.AllSet();
        }

        public Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            // The Graph client calls this for every outgoing request, so any request may trigger a
            // token refresh.
            return SetBearerHeader(request);
        }

        private async Task SetBearerHeader(HttpRequestMessage request)
        {
            // The cache read comes before the config check, so with a config that is not OK, a
            // previously cached token is still attached as is.
            var tokenWrapper = _tokenWrapperCache.Get(AZURE_TOKEN);

            //Check if there is not config then don't get token and straight get results( will fail to retrieve from Azure )
            if (HasOkConfig())
            {
                //Period until the new token will be requested
                if (tokenWrapper == null || tokenWrapper.ServerExpirationDate < DateTime.Now || !tokenWrapper.serverAdAzureConfig.Equals(_serverAdAzureConfig))
                {
                    // Reached when no wrapper is cached, its expiration time has passed, or it
                    // belongs to another config, for example after the tenant or application
                    // changed.
                    var tenantId = _serverAdAzureConfig.Tenant;
                    var clientId = _serverAdAzureConfig.ApplicationId;
                    // The secret is kept encrypted in the config and decrypted only for this token
                    // request.
                    var clientSecret = Crypto.DecryptStringAES(_serverAdAzureConfig.ApplicationSecret, Crypto.SharedSecret.Flow.ToString());
                    try
                    {
                        AuthenticationContext authContext = new AuthenticationContext(
                            "https://login.microsoftonline.com/" + tenantId
                        );

                        var credential = new ClientCredential(clientId.ToString(), clientSecret);

                        AuthenticationResult authenticationResult = await authContext
                            .AcquireTokenAsync("https://graph.microsoft.com/", credential);

                        tokenWrapper = new TokenWrapper(DateTime.Now.AddMinutes(MINUTES_EXPIRATION), authenticationResult, _serverAdAzureConfig);
                        _tokenWrapperCache.Put(AZURE_TOKEN, tokenWrapper);
                    }
                    catch (AggregateException aggregateException)
                    {
                        // Only ADAL failures inside an AggregateException are rethrown. Any other
                        // AggregateException falls through, leaving tokenWrapper as it was read
                        // from the cache.
                        if (aggregateException.InnerException is AdalException)
                        {
                            throw new ArgumentException(aggregateException.InnerException.Message);
                        }
                    }
                    catch (Exception e)
                    {
                        // Other failures become an ArgumentException carrying only the original
                        // message.
                        throw new ArgumentException(e.Message);
                    }
                }
            }

            // Without a wrapper, the request goes out with no Authorization header.
            if (tokenWrapper != null)
            {
                request.Headers.Add(AUTHORIZATION, BEARER + tokenWrapper.AuthenticationResult.AccessToken);
            }
        }
    }
}
