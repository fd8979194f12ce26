/*
 * Wraps a System.Net.Http.HttpClient behind IHttpClient, forwarding POST requests and disposing
 * the inner client when the wrapper is disposed.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider;

public class HttpClientHandler : IHttpClient
{
    /// <summary>
    /// Created per instance and reused for every post until Dispose.
    /// </summary>
    private readonly System.Net.Http.HttpClient _client = new System.Net.Http.HttpClient();

    public void Dispose()
    {
        _client.Dispose();
    }

    public async Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
    {
        return await _client.PostAsync(url, content);
    }
}
