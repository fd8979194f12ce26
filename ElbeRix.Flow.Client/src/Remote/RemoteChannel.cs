using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Remote
{
    /// <summary>
    /// One server address over which the client calls the server's HTTP handlers (see the server's Web.config:
    /// every handler answers at "api/&lt;folder&gt;/&lt;class&gt;").
    /// </summary>
    public interface IRemoteChannel
    {
        string ServerAddress { get; }

        /// <summary>
        /// Sends one request and returns the response body (decompressed). Parameters go in the query string,
        /// headers as request headers, the body (POST) is written by <paramref name="body"/>.
        /// Transport problems (no connection, HTTP status other than 200) throw <see cref="RemoteChannelException"/>.
        /// </summary>
        Task<RemoteResponse> SendAsync(string method, string path, IEnumerable<KeyValuePair<string, string>> parameters,
            IEnumerable<KeyValuePair<string, string>> headers, Func<Stream, Task> body, CancellationToken cancellationToken);
    }

    /// <summary>
    /// A response body; <see cref="IsFailure"/> when the server marked it as a failure document
    /// (header <see cref="FailureHeader"/>), which matters for handlers that otherwise answer with raw data.
    /// </summary>
    public class RemoteResponse
    {
        public const string FailureHeader = "8396AFEF-958A-4087-859E-6A6E2F0D4209";

        public RemoteResponse(Stream body, bool isFailure)
        {
            Body = body;
            IsFailure = isFailure;
        }

        public Stream Body { get; }
        public bool IsFailure { get; }
    }

    public interface IRemoteChannelProvider
    {
        IRemoteChannel CreateRemoteChannel(string serverAddress, bool forcePostParametersAsHeaders = false);
    }

    /// <summary>
    /// The server could not be reached or did not answer with a response document.
    /// </summary>
    public class RemoteChannelException : Exception
    {
        public RemoteChannelException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
