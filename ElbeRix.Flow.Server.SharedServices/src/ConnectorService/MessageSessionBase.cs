/*
 * Base for every request/response exchange with a connector service. WaitForResponseOrThrowAsync
 * tries three routes in turn: a named pipe if one is configured, then a direct HTTP post when
 * UseHttpIntegration holds, then queuing itself on a PollIntegration and waiting until its
 * SynchronizationSemaphore is released. The properties at the top are the state shared with
 * PollIntegration and with whatever answers the queued request. GetResponseMessageOfExpectedType
 * reads the result afterwards, and Dispose frees the semaphore.
 */
using System;
using System.Net;
using System.Net.Http;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Server.DC;
using Elberix.Connector.Shared;

namespace ElbeRix.Flow.Server.SharedServices.ConnectorService {

    public abstract class MessageSessionBase<TRequest, TResponse> : IMessageSession, IDisposable where TRequest : MessageBase where TResponse : MessageBase {
        public Guid CorrelationId { get; set; }
        /// <summary>
        /// Set when the wait ends in failure; PollIntegration.GetNewSession then skips this session
        /// if it is still queued.
        /// </summary>
        public bool Abandoned { get; set; }
        public SemaphoreSlim SynchronizationSemaphore { get; set; }
        public MessageBase RequestMessage { get; set; }
        public MessageBase ResponseMessage { get; set; }
        /// <summary>
        /// Stamped in UTC by GetNewSession when a poller takes the request; the failure path uses
        /// it to choose its error message.
        /// </summary>
        public DateTime? RequestPickedUpAt { get; set; }

        protected readonly ServerConnectorService ConnectorService;

        protected readonly SynchronizationService SynchronizationService;

        protected abstract IPollIntegration PollIntegration { get; }
        protected abstract string HttpEndpoint { get; }
        /// <summary>
        /// Stays Guid.Empty unless set from outside; nothing in this class reads it.
        /// </summary>
        public Guid ConnectorId { get; set; } = Guid.Empty;

        protected MessageSessionBase(ServerConnectorService connectorService, SynchronizationService synchronizationService) {
            this.ConnectorService = connectorService;
            this.SynchronizationService = synchronizationService;
        }

        /// <summary>
        /// HTTP is tried only for a local service or one that prefers the HTTP API, and only when
        /// the subclass supplies a non-blank endpoint.
        /// </summary>
        protected bool UseHttpIntegration => (this.ConnectorService.IsLocalService || this.ConnectorService.PreferHttpApi) && !string.IsNullOrWhiteSpace(this.HttpEndpoint);

        protected async Task DoNamedPipeIntegration() {
            // No transport security, and every size and reader quota is raised to int.MaxValue so
            // the binding does not reject large relay messages.
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                ReaderQuotas = {
                    MaxArrayLength = int.MaxValue,
                    MaxStringContentLength = int.MaxValue,
                    MaxBytesPerRead = int.MaxValue,
                    MaxDepth = int.MaxValue
                }
            };
            var endPointAddress = new EndpointAddress($"net.pipe://localhost/{this.ConnectorService.IPCNamedPipe}");
            var client = new ConnectorRelayIPCClient(binding, endPointAddress);
            try {
                // The reply is cast with as, so a reply that is not a TResponse is stored as null.
                ResponseMessage = (await client.SendRelayMessage(this.RequestMessage as RelayMessage)) as TResponse;
                client.Close();
            } catch {
                // A faulted channel can't be closed; aborting releases it and keeps the original error.
                client.Abort();
                throw;
            }
        }

        /// <summary>
        /// This method tries to run direct integration over HTTP if possible; otherwise it falls back to enqueuing the request and waiting for connector service to pick it and respond.
        /// </summary>
        public virtual async Task WaitForResponseOrThrowAsync(CancellationToken cancellationToken) {
            cancellationToken.ThrowIfCancellationRequested();
            if (!string.IsNullOrWhiteSpace(this.ConnectorService.IPCNamedPipe)) {
                await DoNamedPipeIntegration();
                return;
            }

            if (UseHttpIntegration) {
                try {
                    using (var httpClient = new HttpClient(_handler, false)) {
                        if (!string.IsNullOrWhiteSpace(this.ConnectorService.ApiKeyHeader)) {
                            var apiKey = Crypto.DecryptStringAES(this.ConnectorService.ApiKey, Crypto.GetSharedSecret(Crypto.SharedSecret.AuthTicket));
                            httpClient.DefaultRequestHeaders.Add(this.ConnectorService.ApiKeyHeader, apiKey);
                        }

                        using (var content = new ConnectorServiceMessageContent(RequestMessage, this.HttpEndpoint.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase), this.ConnectorService.ServicePublicKey)) {
                            using (var response = await httpClient.PostAsync(this.HttpEndpoint, content, cancellationToken).ConfigureAwait(false)) {
                                // Any failure here, including a non-success status, is caught
                                // below and the request falls through to the poll queue.
                                response.EnsureSuccessStatusCode();
                                var decodedPayload = ConnectorServiceMessage.DeserializePayloadFromStream<TResponse>(await response.Content.ReadAsStreamAsync(), () => Crypto.DecryptStringAES(this.ConnectorService.PrivateKey, Crypto.GetSharedSecret(Crypto.SharedSecret.AuthTicket)));
                                ResponseMessage = decodedPayload;
                                return;
                            }
                        }
                    }
                } catch {
                    // fall back to what we were doing
                }
            }

            // Created fresh for each wait and owned by this session; Dispose frees it.
            SynchronizationSemaphore = new SemaphoreSlim(0);
            try {
                // Registered as pending before being queued, so by the time a poller can take it
                // from the bag, GetPendingSession can already find it by CorrelationId.
                PollIntegration.AddPendingSession(this);
                PollIntegration.AddRequest(this);
                await SynchronizationSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            } catch {
                // Reached on cancellation or on any other error during queuing or waiting; the
                // thrown Exception replaces the original one.
                Abandoned = true;
                PollIntegration.RemovePendingSession(this);
                if (RequestPickedUpAt != null) {
                    throw new Exception($"Connector connector service '{SynchronizationService.ConnectorServiceName}' got the request, but did not respond in due time");
                }
                throw new Exception($"Connector connector service '{SynchronizationService.ConnectorServiceName}' did not pick up the request in due time");
            }
        }

        /// <summary>
        /// Example: if the reply is a MiscOperationResponseMessage and TMessage is
        /// ConfigurationSynchronizationResponseMessage, the error names both types; a null
        /// ResponseMessage, as after PollIntegration.Reset releases the wait, gives the
        /// not-responded error.
        /// </summary>
        public TMessage GetResponseMessageOfExpectedType<TMessage>() where TMessage : MessageBase {
            if (ResponseMessage == null) {
                throw new InvalidOperationException("The connector service has not responded yet.");
            }
            return ResponseMessage as TMessage ?? throw new InvalidOperationException($"The connector service responded with {ResponseMessage.GetType().Name}, {typeof(TMessage).Name} was expected.");
        }

        /// <summary>
        /// SynchronizationSemaphore is null when the pipe or HTTP route answered, hence the null
        /// check.
        /// </summary>
        public void Dispose() {
            this.SynchronizationSemaphore?.Dispose();
        }

        private static readonly HttpClientHandler _handler = new HttpClientHandler {UseCookies = false, AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate};
    }
}
