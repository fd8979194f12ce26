/*
 * Builds the HTTP body for a connector service message. The message is serialized, wrapped in an
 * envelope with its correlation id, and sent as JSON.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Elberix.Connector.Shared
{
    /// <summary>HTTP content of a connector service message, written by ConnectorServiceMessage.</summary>
    public class ConnectorServiceMessageContent : ByteArrayContent
    {
        /// <summary>
        /// The public key goes into the envelope only when the connection is not secure; otherwise
        /// null is passed. The message must not be null, because its CorrelationId is read before
        /// the base constructor runs.
        /// </summary>
        public ConnectorServiceMessageContent(MessageBase message, bool isSecureConnection, string publicKeyJwk)
            : base(ConnectorServiceMessage.WriteEnvelope(message.CorrelationId, ConnectorServiceMessage.Serialize(message), isSecureConnection ? null : publicKeyJwk))
        {
            // ByteArrayContent sets no content type of its own, so the JSON type is set here.
            Headers.ContentType = new MediaTypeHeaderValue("application/json");
        }
    }
}
