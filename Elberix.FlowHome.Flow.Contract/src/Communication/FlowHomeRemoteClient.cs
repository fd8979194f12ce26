/*
 * Subclasses call the protected Post with an operation name, while the static overload serves code
 * that holds only an address and no client instance. Every error, including a missing address, is
 * logged and turned into a failure response, so callers never see an exception from a call.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Elberix.FlowHome.Flow.Contract.Communication
{
    /// <summary>
    /// Calls the FlowHome (licence and installation) service: posts the request as JSON to
    /// {address}/api/{operation} and reads a FlowHomeResponse. A failed call becomes a failure response.
    /// </summary>
    public abstract class FlowHomeRemoteClient
    {
        private readonly string _address;
        private readonly ILogger _logger;

        protected FlowHomeRemoteClient(string address, ILogger logger)
        {
            _address = address;
            _logger = logger;
        }

        protected FlowHomeResponse<T> Post<T>(string operation, object request) => Post<T>(_address, _logger, operation, request);

        internal static FlowHomeResponse<T> Post<T>(string address, ILogger logger, string operation, object request)
        {
            try
            {
                // Thrown here so the catch below turns a missing address into a failure response
                // like any other error.
                if (string.IsNullOrEmpty(address)) throw new InvalidOperationException("No FlowHome address is configured.");
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Encoding = Encoding.UTF8;
                    // Trailing slashes are trimmed, so an address ending in '/' still yields
                    // {address}/api/{operation} with a single slash.
                    var answer = client.UploadString(address.TrimEnd('/') + "/api/" + operation, JsonConvert.SerializeObject(request));
                    // A JSON null body deserializes to null, which becomes a failure rather than a
                    // null response.
                    return JsonConvert.DeserializeObject<FlowHomeResponse<T>>(answer)
                           ?? new FlowHomeResponse<T> { Failure = new FlowHomeFailure { Error = "Empty answer from FlowHome." } };
                }
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, "FlowHome call {0} failed", operation);
                return new FlowHomeResponse<T> { Failure = new FlowHomeFailure { Error = ex.Message } };
            }
        }
    }
}
