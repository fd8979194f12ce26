/*
 * Handles OpenID Connect sign-in in three steps: fetch the discovery document, validate an ID
 * token against it, then map the validated token to a server user. The last two steps may return
 * null.
 */
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using ElbeRix.Flow.Server.DC;
using System.IdentityModel.Tokens.Jwt;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.TokenEndpoints
{
    public interface IOpenIdEndpoint
    {
        Task<OpenIdConnectConfiguration> GetDiscoveryDocument();
        JwtSecurityToken GetValidatedSecurityTokenOrNull(string idToken, OpenIdConnectConfiguration openIdConnectConfiguration);
        ServerUser GetServerUserOrNull(JwtSecurityToken validatedToken);
    }
}
