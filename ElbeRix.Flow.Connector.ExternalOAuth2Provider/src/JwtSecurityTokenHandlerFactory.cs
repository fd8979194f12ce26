/*
 * Lazily created, replaceable singleton that supplies token handlers; SetInstance installs a
 * subclass that overrides GetTokenHandler, and GetInstance builds the default only when none is
 * set.
 */
using ElbeRix.Flow.Connector.ExternalOAuth2Provider;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider;

public class JwtSecurityTokenHandlerFactory
{
    private static JwtSecurityTokenHandlerFactory _instance;

    public JwtSecurityTokenHandlerFactory()
    {
    }

    public virtual ITokenHandler GetTokenHandler()
    {
        // Each call returns a new TokenHandler.
        return new TokenHandler();
    }

    public static void SetInstance(JwtSecurityTokenHandlerFactory httpClientFactory)
    {
        _instance = httpClientFactory;
    }

    public static JwtSecurityTokenHandlerFactory GetInstance()
    {
        if (_instance == null)
        {
            _instance = new JwtSecurityTokenHandlerFactory();
        }

        return _instance;
    }
}
