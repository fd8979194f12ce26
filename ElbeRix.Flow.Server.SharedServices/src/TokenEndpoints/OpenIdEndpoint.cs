/*
 * Implements OpenID Connect id-token login. A configuration manager fetches the provider's
 * discovery document from the configured authority, and the caller passes that document in to
 * validate a token's signature, issuer, audience and lifetime. The caller then maps the token's
 * user-name claim to a local ServerUser. Every step returns null rather than throwing for the
 * failures it handles, so callers must null-check each result before going on.
 */
#region references

using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Server.DC;

#endregion

namespace ElbeRix.Flow.Server.SharedServices.TokenEndpoints
{
    public class OpenIdEndpoint : IOpenIdEndpoint
    {
        private const string DISCOVERY_DOCUMENT_PATH = "/.well-known/openid-configuration";
        private readonly ConfigurationManager<OpenIdConnectConfiguration> configurationmanager;
        private readonly ServerUltimateOpenIdConfiguration serverConfiguration;

        public IUserService UserService { get; }

        public OpenIdEndpoint(ServerUltimateOpenIdConfiguration serverConfiguration, IUserService UserService)
        {
            var documentRetriever = new HttpDocumentRetriever();
            configurationmanager =
                new ConfigurationManager<OpenIdConnectConfiguration>(
                    serverConfiguration.AuthorityUrl + DISCOVERY_DOCUMENT_PATH,
                    new OpenIdConnectConfigurationRetriever(), documentRetriever);
            this.serverConfiguration = serverConfiguration;
            // Only the user service is null-checked here; a null serverConfiguration fails
            // earlier, at the AuthorityUrl read.
            this.UserService = UserService ?? throw new ArgumentNullException(nameof(UserService));
        }

        /// <summary>
        /// Any retrieval or parsing failure returns null, so an unreachable provider and a
        /// malformed document look the same to the caller.
        /// </summary>
        public async Task<OpenIdConnectConfiguration> GetDiscoveryDocument()
        {
            try
            {
                return await configurationmanager.GetConfigurationAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public JwtSecurityToken GetValidatedSecurityTokenOrNull(string idToken,
            OpenIdConnectConfiguration openIdConnectConfiguration)
        {
            // The token must be signed by one of the discovery document's keys, come from its
            // issuer, carry this client's id as audience and have an expiry. The two-minute clock
            // skew means a token that expired 90 seconds ago still passes.
            var tokenValidationParameters = new TokenValidationParameters
            {
                RequireExpirationTime = true,
                RequireSignedTokens = true,
                ValidateIssuer = true,
                ValidIssuer = openIdConnectConfiguration.Issuer,
                ValidateIssuerSigningKey = true,
                IssuerSigningKeys = openIdConnectConfiguration.SigningKeys,
                ValidateLifetime = true,
                ClockSkew = TimeSpan.FromMinutes(2),
                ValidateAudience = true,
                ValidAudience = serverConfiguration.ClientId
            };

            try
            {
                var validatedSecurityToken = new JwtSecurityTokenHandler();
                SecurityToken validatedToken;
                validatedSecurityToken.ValidateToken(idToken, tokenValidationParameters, out validatedToken);
                var validatedJwtSecurityToken = (JwtSecurityToken) validatedToken;

                // After standard validation, the token is also rejected if its algorithm is "none"
                // or is missing from the provider's advertised id-token algorithms.
                if (validatedJwtSecurityToken.SignatureAlgorithm == "none" ||
                    !openIdConnectConfiguration.IdTokenSigningAlgValuesSupported.Contains(validatedJwtSecurityToken
                        .SignatureAlgorithm))
                {
                    return null;
                }

                return validatedJwtSecurityToken;
            }
            catch (SecurityTokenValidationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the first claim whose type equals the configured user-name key; a missing or empty
        /// claim, or an unknown user, gives null.
        /// </summary>
        public ServerUser GetServerUserOrNull(JwtSecurityToken validatedToken)
        {
            var userNameClaim =
                validatedToken.Claims.FirstOrDefault(c => c.Type == serverConfiguration.UserNameClaimsKey);
            if (userNameClaim != null && !string.IsNullOrEmpty(userNameClaim.Value))
            {
                // ExcludeDomain is negated because the schemer takes an include-domain flag.
                var schemedUserName =
                    UserLoginSchemer.GetSchemedUserLogin(userNameClaim.Value, !serverConfiguration.ExcludeDomain);
                var selectedUser = UserService.GetOrNull(schemedUserName);
                if (selectedUser != null)
                {
                    return selectedUser;
                }
            }

            return null;
        }
    }
}
