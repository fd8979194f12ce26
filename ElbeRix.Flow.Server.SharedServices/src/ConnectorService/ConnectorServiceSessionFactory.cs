/*
 * Picks the session type that carries a request to a connector service, and defines three of those
 * session kinds. GetDesignSession finds the SynchronizationService registered for the connector
 * service. It then either wraps the message for the design channel or chooses a session by the
 * message's runtime type. Each session pairs one of that SynchronizationService's poll queues with
 * the matching HTTP endpoint of the connector service, and the caller then awaits
 * WaitForResponseOrThrowAsync on it.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Cryptography;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration;
using ElbeRix.Flow.Server.DC;
using Elberix.Connector.Shared.Misc;

namespace ElbeRix.Flow.Server.SharedServices.ConnectorService
{
    public class ConnectorServiceSessionFactory
    {
        /// <summary>
        /// Builds the session but does not send anything; no queue or endpoint is touched until
        /// WaitForResponseOrThrowAsync runs. Throws InvalidOperationException when no
        /// SynchronizationService with a matching ConnectorService id is registered, or when the
        /// message kind has no session.
        /// </summary>
        public static IMessageSession GetDesignSession<TRequest>(ServerConnectorService connectorService, TRequest message) where TRequest : MessageBase {
            var synchronizationService = SynchronizationServiceProvider.SynchronizationServices.FirstOrDefault(cse => cse.ConnectorService == connectorService.Id);
            if (synchronizationService == null) {
                throw new InvalidOperationException("Invalid state of connector service. Re-register might be needed");
            }

            // With the design channel on, every message kind, including kinds the switch below
            // would reject, is wrapped in a new RelayMessage and goes through the Design queue,
            // keeping the original message's correlation id.
            if (connectorService.SupportsDesignChannel) {
                var relayMessage = new RelayMessage();
                relayMessage.AddMessage(message);
                return new DesignSession(connectorService, synchronizationService) {
                    RequestMessage = relayMessage,
                    CorrelationId = message.CorrelationId
                };
            }

            switch (message) {
                case ConfigurationSynchronizationRequestMessage request:
                    return new ConfigurationSession(connectorService, synchronizationService) {
                        RequestMessage = request,
                        CorrelationId = request.CorrelationId
                    };
                case MiscOperationRequestMessage request:
                    return new MiscSession(connectorService, synchronizationService) {
                        RequestMessage = request,
                        CorrelationId = request.CorrelationId
                    };
                // Reached only without the design channel; a RelayMessage then goes to the
                // Metadata queue and endpoint.
                case RelayMessage request:
                    return new MetadataSession(connectorService, synchronizationService) {
                        RequestMessage = request,
                        CorrelationId = request.CorrelationId
                    };
                default:
                    throw new InvalidOperationException("Invalid or unknown message kind of connector service. Re-register might be needed");
            }
        }

        /// <summary>
        /// Metadata variant: takes SynchronizationService.Metadata as its queue and posts to
        /// MetadataEndpoint.
        /// </summary>
        private class MetadataSession : MessageSessionBase<RelayMessage, RelayMessage> {
            public MetadataSession(ServerConnectorService connectorService, SynchronizationService synchronizationService) : base(connectorService, synchronizationService) {
                this.PollIntegration = synchronizationService.Metadata;
                this.HttpEndpoint = connectorService.MetadataEndpoint;
            }

            protected override IPollIntegration PollIntegration { get; }

            protected override string HttpEndpoint { get; }

            /// <summary>
            /// Follows the base method's order (named pipe, then HTTP, then polling) but decodes
            /// the HTTP reply differently: the payload comes back untyped with its own correlation
            /// id and is wrapped in a new RelayMessage.
            /// </summary>
            public override async Task WaitForResponseOrThrowAsync(CancellationToken cancellationToken) {
                cancellationToken.ThrowIfCancellationRequested();
                // A configured named pipe always wins and its errors propagate; that path has no
                // fallback to HTTP or polling.
                if (!string.IsNullOrWhiteSpace(ConnectorService.IPCNamedPipe)) {
                    await DoNamedPipeIntegration();
                    return;
                }
                if (UseHttpIntegration) {
                    try {
                        // disposeHandler is false, so disposing this client leaves the shared
                        // static handler usable for later requests.
                        using (var httpClient = new HttpClient(_handler, false)) {
                            if (!string.IsNullOrWhiteSpace(ConnectorService.ApiKeyHeader)) {
                                var apiKey = Crypto.DecryptStringAES(ConnectorService.ApiKey, Crypto.GetSharedSecret(Crypto.SharedSecret.AuthTicket));
                                httpClient.DefaultRequestHeaders.Add(ConnectorService.ApiKeyHeader, apiKey);
                            }

                            // The second argument tells the content whether the endpoint URL
                            // starts with https, compared case-insensitively; the service public
                            // key goes with it.
                            using (var content = new ConnectorServiceMessageContent(RequestMessage, HttpEndpoint.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase), ConnectorService.ServicePublicKey)) {
                                using (var response = await httpClient.PostAsync(HttpEndpoint, content, cancellationToken).ConfigureAwait(false)) {
                                    // A non-success status throws here and, like any other failure
                                    // in this block, is swallowed by the catch below, so the
                                    // request goes to the poll queue instead.
                                    response.EnsureSuccessStatusCode();
                                    // The private key is decrypted only if the deserializer
                                    // invokes this delegate.
                                    Func<string> privateKeyFunc = () => Crypto.DecryptStringAES(this.ConnectorService.PrivateKey, Crypto.GetSharedSecret(Crypto.SharedSecret.AuthTicket));
                                    var decodedPayload = ConnectorServiceMessage.DeserializePayloadFromStream(await response.Content.ReadAsStreamAsync().ConfigureAwait(false), privateKeyFunc);
                                    // Item1 is the correlation id read from the reply and Item2
                                    // the reply message; FlowUser is copied from the request, and
                                    // CreationTime is set to the current UTC time.
                                    var rm = new RelayMessage {
                                        CreationTime = DateTime.UtcNow,
                                        CorrelationId = decodedPayload.Item1,
                                        FlowUser = this.RequestMessage.FlowUser
                                    };
                                    rm.AddMessage(decodedPayload.Item2);
                                    ResponseMessage = rm;
                                    return;
                                }
                            }
                        }
                    }
                    catch {
                        // fall back to what we were doing
                    }
                }

                // Starts at zero, so the wait below blocks until something releases it or the
                // token is canceled; if cancellation already ended the HTTP attempt, the wait
                // throws at once and the session is abandoned.
                SynchronizationSemaphore = new SemaphoreSlim(0);
                try {
                    PollIntegration.AddPendingSession(this);
                    PollIntegration.AddRequest(this);
                    await SynchronizationSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
                } catch {
                    // Marks the session so a poller that takes it later skips it, and takes it
                    // out of the pending sessions; RequestPickedUpAt tells apart "never picked up"
                    // from "picked up but no reply".
                    Abandoned = true;
                    PollIntegration.RemovePendingSession(this);
                    if (RequestPickedUpAt != null) {
                        throw new Exception(
                            $"Connector connector service '{SynchronizationService.ConnectorServiceName}' got the request, but did not respond in due time");
                    }

                    throw new Exception(
                        $"Connector connector service '{SynchronizationService.ConnectorServiceName}' did not pick up the request in due time");
                }
            }

            /// <summary>
            /// One handler shared by all metadata sessions, with cookies off and gzip or deflate
            /// replies decompressed.
            /// </summary>
            private static readonly HttpClientHandler _handler = new HttpClientHandler {UseCookies = false, AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate};
        }

        /// <summary>
        /// Miscellaneous variant for MiscOperationRequestMessage; it keeps the base
        /// WaitForResponseOrThrowAsync.
        /// </summary>
        private class MiscSession : MessageSessionBase<MiscOperationRequestMessage, MiscOperationResponseMessage>
        {
            public MiscSession(ServerConnectorService connectorService, SynchronizationService synchronizationService) : base(connectorService, synchronizationService) {
                this.PollIntegration = synchronizationService.Miscellaneous;
                this.HttpEndpoint = connectorService.MiscellaneousEndpoint;
            }

            protected override IPollIntegration PollIntegration { get; }

            protected override string HttpEndpoint { get; }
        }

        /// <summary>
        /// Configuration variant for ConfigurationSynchronizationRequestMessage, also using the
        /// base wait logic.
        /// </summary>
        private class ConfigurationSession : MessageSessionBase<ConfigurationSynchronizationRequestMessage, ConfigurationSynchronizationResponseMessage>
        {
            public ConfigurationSession(ServerConnectorService connectorService, SynchronizationService synchronizationService) : base(connectorService, synchronizationService) {
                this.PollIntegration = synchronizationService.Configuration;
                this.HttpEndpoint = connectorService.ConfigurationEndpoint;
            }

            protected override IPollIntegration PollIntegration { get; }

            protected override string HttpEndpoint { get; }
        }
    }
}
