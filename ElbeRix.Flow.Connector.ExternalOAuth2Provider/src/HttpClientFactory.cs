/*
 * Lazily created, replaceable singleton that hands out HTTP clients; a subclass that overrides
 * GetClient can be installed with SetInstance.
 */
using ElbeRix.Flow.Connector.ExternalOAuth2Provider;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider;

public class HttpClientFactory
{
    private static HttpClientFactory _instance;

    public HttpClientFactory()
    {
    }

    public virtual IHttpClient GetClient()
    {
        // Each call returns a new wrapper that owns its own HttpClient.
        return new HttpClientHandler();
    }

    public static void SetInstance(HttpClientFactory httpClientFactory)
    {
        _instance = httpClientFactory;
    }

    public static HttpClientFactory GetInstance()
    {
        if (_instance == null)
        {
            _instance = new HttpClientFactory();
        }

        return _instance;
    }
}
