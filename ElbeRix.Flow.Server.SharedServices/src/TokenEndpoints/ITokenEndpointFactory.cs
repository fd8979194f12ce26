/*
 * Picks a token endpoint by client type and sync source, and separately supplies the OpenID
 * endpoint.
 */
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.SharedServices.TokenEndpoints
{
    public interface ITokenEndpointFactory
    {
        ITokenEndpoint GetEndpoint(SharedClientType clientType, SharedSyncSource sharedSyncSource);
        IOpenIdEndpoint GetOpenIdEndpoint();
    }
}
