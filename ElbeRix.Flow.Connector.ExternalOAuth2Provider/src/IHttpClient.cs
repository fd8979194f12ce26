using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider;

/// <summary>
/// The one call the token request needs; HttpClientFactory hands it out so tests can swap it.
/// </summary>
public interface IHttpClient : IDisposable
{
    Task<HttpResponseMessage> PostAsync(string url, HttpContent content);
}
