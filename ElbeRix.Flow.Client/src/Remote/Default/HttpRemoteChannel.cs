/*
 * Sends requests to a server through HttpClient and turns each answer into a seekable in-memory
 * body plus a failure flag. HttpRemoteChannel builds the URL from the trimmed base address, the
 * path and the escaped non-null parameters. It adds escaped headers, buffers the body writer's
 * output, and maps connection errors, timeouts and any status other than 200 to
 * RemoteChannelException. WebChannelProvider creates such channels with a 100-second timeout and
 * the default decompressing handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Remote.Default
{
    /// <summary>
    /// HTTP channel to a Flow server (or another ElbeRix web application) at a base address.
    /// </summary>
    public class HttpRemoteChannel : IRemoteChannel
    {
        private readonly HttpClient client;
        /// <summary>
        /// When true, POST requests also carry each parameter as an escaped header, in addition to
        /// the query string.
        /// </summary>
        private readonly bool postParametersAsHeaders;

        /// <param name="handler">Message handler to send through; null uses a default handler with gzip decompression.</param>
        public HttpRemoteChannel(string serverAddress, TimeSpan timeout, HttpMessageHandler handler, bool postParametersAsHeaders = false)
        {
            if (string.IsNullOrWhiteSpace(serverAddress))
            {
                throw new ArgumentException("The server address is empty.", nameof(serverAddress));
            }

            // Trailing slashes are removed so that SendAsync puts exactly one slash between
            // address and path, e.g. an address ending in "app/" with path "/api/x" gives
            // "app/api/x".
            ServerAddress = serverAddress.TrimEnd('/');
            this.postParametersAsHeaders = postParametersAsHeaders;
            // The default handler decompresses gzip and deflate bodies, so callers read plain
            // bytes; a supplied handler takes over that choice.
            client = new HttpClient(handler ?? new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate })
            {
                Timeout = timeout
            };
        }

        public string ServerAddress { get; }

        public async Task<RemoteResponse> SendAsync(string method, string path, IEnumerable<KeyValuePair<string, string>> parameters,
            IEnumerable<KeyValuePair<string, string>> headers, Func<Stream, Task> body, CancellationToken cancellationToken)
        {
            // Parameters with a null value are dropped entirely, which is how RemoteServerBase
            // leaves optional values out; an empty string is still sent as "KEY=".
            var parameterList = (parameters ?? Enumerable.Empty<KeyValuePair<string, string>>()).Where(p => p.Value != null).ToList();
            var query = string.Join("&", parameterList.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            // A path that already holds a query string gets the parameters appended with "&"; with
            // no parameters the URL is only the address, a slash and the path.
            var uri = ServerAddress + "/" + path.TrimStart('/') + (query.Length == 0 ? "" : (path.Contains("?") ? "&" : "?") + query);

            using (var request = new HttpRequestMessage(new HttpMethod(method), uri))
            {
                foreach (var header in headers ?? Enumerable.Empty<KeyValuePair<string, string>>())
                {
                    if (header.Value != null)
                    {
                        // Values are percent-escaped so any character fits in a header, and
                        // TryAddWithoutValidation skips the header format checks.
                        request.Headers.TryAddWithoutValidation(header.Key, Uri.EscapeDataString(header.Value));
                    }
                }

                // The comparison is exact and case-sensitive, so only "POST" triggers this, and
                // the parameters stay in the query string as well.
                if (postParametersAsHeaders && method == "POST")
                {
                    foreach (var parameter in parameterList)
                    {
                        request.Headers.TryAddWithoutValidation(parameter.Key, Uri.EscapeDataString(parameter.Value));
                    }
                }

                if (body != null)
                {
                    var buffer = new MemoryStream();
                    await body(buffer).ConfigureAwait(false);
                    // Rewinding is needed because the writer leaves the position at the end, and
                    // StreamContent would then send an empty body.
                    buffer.Position = 0;
                    request.Content = new StreamContent(buffer);
                    // Every body is labelled application/json, including bodies written as plain
                    // text.
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/json");
                }

                HttpResponseMessage response;
                try
                {
                    // ResponseContentRead returns only after the whole body is received, so the
                    // timeout covers the download too.
                    response = await client.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
                }
                catch (HttpRequestException e)
                {
                    throw new RemoteChannelException($"Cannot connect to {ServerAddress}: {e.GetBaseException().Message}", e);
                }
                catch (TaskCanceledException e) when (!cancellationToken.IsCancellationRequested)
                {
                    // A cancellation the caller did not ask for comes from HttpClient.Timeout;
                    // when the caller's token is cancelled, the filter fails and the
                    // TaskCanceledException propagates unchanged.
                    throw new RemoteChannelException($"The request to {ServerAddress} timed out.", e);
                }

                using (response)
                {
                    // Any status other than 200, including other 2xx codes such as 204, is treated
                    // as a transport failure.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new RemoteChannelException($"{uri} answered {(int)response.StatusCode} {response.ReasonPhrase}");
                    }

                    // The copy outlives the disposed response, and starting at position 0 lets
                    // RemoteServerBase peek at it and read it again.
                    var result = new MemoryStream();
                    await response.Content.CopyToAsync(result).ConfigureAwait(false);
                    result.Position = 0;
                    // Only the presence of the failure header counts, not its value.
                    return new RemoteResponse(result, response.Headers.Contains(RemoteResponse.FailureHeader));
                }
            }
        }
    }

    /// <summary>
    /// Channels for server-side callers (web applications): the default timeout of 100 seconds.
    /// </summary>
    public class WebChannelProvider : IRemoteChannelProvider
    {
        public IRemoteChannel CreateRemoteChannel(string serverAddress, bool forcePostParametersAsHeaders = false)
        {
            // A null handler selects the default decompressing handler; 100 seconds is also
            // HttpClient's own default timeout.
            return new HttpRemoteChannel(serverAddress, TimeSpan.FromSeconds(100), null, forcePostParametersAsHeaders);
        }
    }
}
