using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider;

/// <summary>
/// Serializes a signed token; JwtSecurityTokenHandlerFactory hands it out so tests can swap it.
/// </summary>
public interface ITokenHandler
{
    string WriteToken(SecurityToken token);
}

/// <summary>
/// Writes tokens in compact JWS form through JwtSecurityTokenHandler.
/// </summary>
public class TokenHandler : ITokenHandler
{
    private readonly JwtSecurityTokenHandler _handler = new JwtSecurityTokenHandler();

    public string WriteToken(SecurityToken token)
    {
        return _handler.WriteToken(token);
    }
}
