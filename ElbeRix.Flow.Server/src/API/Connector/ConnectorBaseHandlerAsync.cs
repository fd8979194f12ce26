/*
 * Serves the server side of a long-polling exchange with connector services over HTTP.
 * ConnectorBaseHandlerAsync authenticates each request with Basic credentials, resolves the
 * connector service from the GUID in the request path and its matching synchronization service,
 * stores both in instance fields, then hands off to DoProcessRequest in a derived class. Poll
 * handlers wait for the next session on one channel (configuration, design, execution, metadata or
 * miscellaneous) and write its request message with the service's public key. Response handlers
 * read the posted payload with the service's private key, find the waiting session by correlation
 * id, attach the response and release that session's semaphore. ConnectorConfigurationChange
 * instead applies pushed connector configuration directly to the connector store.
 */
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices.ConnectorService;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Execution;
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Runtime.Caching;
using System.Text;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRix.Flow.Server.API.Connector
{
    using Configuration = Elberix.Connector.Shared.Configuration;
    using Misc = Elberix.Connector.Shared.Misc;

    /// <summary>
    /// Base for every asynchronous connector endpoint below; derived classes supply only
    /// DoProcessRequest, while authentication, service lookup, error replies and payload decoding
    /// live here.
    /// </summary>
    public abstract class ConnectorBaseHandlerAsync : HttpTaskAsyncHandler
    {
        /// <summary>
        /// MemoryCache.Default is one process-wide cache shared by all handler instances, so
        /// entries are keyed with a "PrivateKey_" prefix plus the connector service id to keep them
        /// apart from other users of the default cache.
        /// </summary>
        private static readonly MemoryCache _privateKeyCache = MemoryCache.Default;

        /// <summary>
        /// Set by ProcessRequestAsync for the current request; because IsReusable is false each
        /// request gets its own instance, so these fields are not shared between concurrent
        /// requests. GetPayload and WriteResponseToPoll dereference ConnectorService, so they can
        /// be used only after ProcessRequestAsync has filled it.
        /// </summary>
        protected ServerConnectorService ConnectorService;
        protected SynchronizationService SynchronizationService;

        /// <summary>
        /// Called only after authorization succeeded and both ConnectorService and
        /// SynchronizationService were found. An OperationCanceledException thrown from here
        /// becomes a 204 reply; any other exception becomes an Unspecified error message.
        /// </summary>
        protected abstract Task DoProcessRequest(HttpContext context);

        /// <summary>
        /// Applies the same check as ConnectorBaseHandler.IsAuthorized: true only for a Basic
        /// header naming a user with a stored hash, connector type or administrator access, and a
        /// matching password. Any exception yields false.
        /// </summary>
        protected bool IsAuthorized(HttpContext context)
        {
            try
            {
                var authHeader = context.Request.Headers["Authorization"];

                if (authHeader != null)
                {
                    var authHeaderVal = AuthenticationHeaderValue.Parse(authHeader);

                    // RFC 2617 sec 1.2, "scheme" name is case-insensitive
                    if (string.Equals(authHeaderVal.Scheme, "Basic", StringComparison.OrdinalIgnoreCase))
                    {
                        var decoded = Encoding.UTF8.GetString(Convert.FromBase64String(authHeaderVal.Parameter));
                        // Splits only at the first colon, so "svc:p:w" yields user "svc" and
                        // password "p:w". A decoded value without a colon leaves splits[1] out of
                        // range, and that exception ends in false.
                        var splits = decoded.Split(new[] { ':' }, 2);

                        //The server user presenting its connector service credentials through Basic Authentication
                        var serverUser = context.GetAppContext().MotherShip.UserService.Get(splits[0]);

                        // A user with no stored password hash is rejected before any hash
                        // comparison.
                        if (string.IsNullOrEmpty(serverUser.PasswordHash))
                        {
                            return false;
                        }

                        // Only a connector user or an administrator may act for a connector service.
                        if (serverUser.Type != SharedUserType.ApiConnector && serverUser.AccessLevel < SharedAccessLevel.Administrator)
                        {
                            return false;
                        }

                        var verified = HashProvider.VerifyHash(splits[1], serverUser.PasswordHash);

                        if (!verified)
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Can run before ConnectorService is resolved, for example when the path holds no valid
        /// GUID or the service is unknown; the null-conditional access then passes a null public
        /// key to the writer instead of throwing.
        /// </summary>
        protected void WriteErrorMessage(ErrorResponseMessage errorMessage, HttpContext context)
        {
            context.Response.ContentType = "application/xml";
            ConnectorServiceMessage.WriteMessageToStream<ErrorResponseMessage>(context.Response.OutputStream, context.Request.IsSecureConnection, ConnectorService?.ServicePublicKey, errorMessage);
            context.Response.StatusCode = 575; //This error message shows in metadata and send design messages
        }

        /// <summary>
        /// Steps run in a fixed order: authorize, parse the service id, load the connector service,
        /// find its synchronization service, then delegate. Each later step depends on the field
        /// set by the one before, and every early exit returns without calling DoProcessRequest.
        /// </summary>
        public override async Task ProcessRequestAsync(HttpContext context)
        {
            try
            {
                if (!IsAuthorized(context))
                {
                    context.Response.StatusCode = 401; //Unauthorized
                    return;
                }
                // PathInfo is expected to be "/" followed by a GUID; the leading slashes are
                // trimmed before parsing. A malformed value throws FormatException, which the
                // general catch below turns into an Unspecified error reply.
                var connectorServiceId = Guid.Parse(context.Request.PathInfo.TrimStart('/'));
                ConnectorService = context.GetAppContext().MotherShip.DataSource.ConnectorSource.GetConnectorServiceOrNull(connectorServiceId);

                if (ConnectorService == null)
                {
                    WriteErrorMessage(new ErrorResponseMessage { Code = ErrorCode.NoConnectorService, Message = "Unknown connector service, " + connectorServiceId }, context);
                    return;
                }

                // Selects the first registered synchronization service whose ConnectorService id
                // equals the resolved service's Id; if several share that id, the rest are
                // ignored.
                SynchronizationService = SynchronizationServiceProvider.SynchronizationServices.FirstOrDefault((cse) => cse.ConnectorService == ConnectorService.Id);

                if (SynchronizationService == null)
                {
                    WriteErrorMessage(new ErrorResponseMessage { Code = ErrorCode.NoSynchronizationService, Message = "Could not find synchronization object for " + connectorServiceId }, context);
                    return;
                }
                await DoProcessRequest(context).ConfigureAwait(false);
            }
            catch (OperationCanceledException) //In the case of poll operations this will occur due to the timeout in the cancellation token
            {
                context.Response.StatusCode = 204; //No content - not treated as an error by the connector service
            }
            catch (Exception ex)
            {
                // Covers failures both here and inside DoProcessRequest; the exception message is
                // sent back to the caller in the error body.
                WriteErrorMessage(new ErrorResponseMessage { Code = ErrorCode.Unspecified, Message = ex.Message }, context);
            }
        }
        public override bool IsReusable => false;

        /// <summary>
        /// Decodes the request body as a T message using the connector service's private key. That
        /// key is stored encrypted, so it is decrypted with the shared message secret and cached
        /// for a 60 second sliding window: two payloads for the same service 30 seconds apart
        /// decrypt the key once, and the entry is evicted only after 60 seconds with no access. On
        /// failure an error reply is written and null returned, so callers must stop when they get
        /// null.
        /// </summary>
        protected T GetPayload<T>(HttpContext context) where T : MessageBase
        {
            try
            {
                var connectorServiceId = ConnectorService.Id;
                var cacheKey = "PrivateKey_" + connectorServiceId;

                var privateKey = _privateKeyCache.Get(cacheKey) as string;
                if (privateKey == null)
                {
                    privateKey = Crypto.DecryptStringAES(ConnectorService.PrivateKey, Crypto.GetSharedSecret(Crypto.SharedSecret.Message));

                    var policy = new CacheItemPolicy
                    {
                        SlidingExpiration = TimeSpan.FromSeconds(60)
                    };

                    // MemoryCache.Add does not overwrite an entry that another request added in
                    // the meantime; this request still uses the key it decrypted itself.
                    _privateKeyCache.Add(cacheKey, privateKey, policy);
                }

                return ConnectorServiceMessage.DeserializePayloadFromStream<T>(context.Request.InputStream, privateKey);
            }
            catch (CryptographicException ce)
            {
                WriteErrorMessage(new ErrorResponseMessage { Code = ErrorCode.PayloadError, Message = ce.Message }, context);
                return null;
            }
            catch (Exception ex)
            {
                WriteErrorMessage(new ErrorResponseMessage { Code = ErrorCode.PayloadDeserializationError, Message = ex.Message }, context);
                return null;
            }
        }

        /// <summary>
        /// Returns the payload as a pair of correlation id (Item1) and raw message bytes (Item2)
        /// rather than a typed message. Unlike GetPayload&lt;T&gt;, it decrypts the private key on
        /// every call without using the cache. It writes an error reply and returns null on
        /// failure, just as the generic version does.
        /// </summary>
        protected Tuple<Guid, byte[]> GetPayload(HttpContext context)
        {
            try
            {
                var privateKey = Crypto.DecryptStringAES(ConnectorService.PrivateKey, Crypto.GetSharedSecret(Crypto.SharedSecret.Message));

                return ConnectorServiceMessage.DeserializePayloadFromStream(context.Request.InputStream, privateKey);
            }
            catch (CryptographicException ce)
            {
                WriteErrorMessage(new ErrorResponseMessage { Code = ErrorCode.PayloadError, Message = ce.Message }, context);
                return null;
            }
            catch (Exception ex)
            {
                WriteErrorMessage(new ErrorResponseMessage { Code = ErrorCode.PayloadDeserializationError, Message = ex.Message }, context);
                return null;
            }
        }

        /// <summary>
        /// Writes a message to the polling connector service with the service's public key and
        /// status 200; the return is only used by the poll handlers.
        /// </summary>
        protected void WriteResponseToPoll<T>(HttpContext context, T message) where T : MessageBase
        {
            context.Response.ContentType = "application/xml";
            ConnectorServiceMessage.WriteMessageToStream<T>(context.Response.OutputStream, context.Request.IsSecureConnection, ConnectorService.ServicePublicKey, message);
            context.Response.StatusCode = 200;
            return;
        }
    }

    /// <summary>
    /// Synchronous endpoint through which a connector service pushes configuration changes for its
    /// connectors. It bypasses the session queues and writes straight to the connector store. An
    /// unknown service id gives a bare 404 rather than an error message.
    /// </summary>
    public class ConnectorConfigurationChange : ConnectorBaseHandler
    {
        public override void ProcessRequest(HttpContext context)
        {
            try
            {
                if (!IsAuthorized(context))
                {
                    context.Response.StatusCode = 401; //Unauthorized
                    return;
                }
                var connectorServiceId = Guid.Parse(context.Request.PathInfo.TrimStart('/'));
                var connectorSource = context.GetAppContext().MotherShip.DataSource.ConnectorSource;
                var sharedConnectorService = connectorSource.GetConnectorServiceOrNull(connectorServiceId);
                if (sharedConnectorService == null)
                {
                    context.Response.StatusCode = 404;
                    return;
                }

                //Ensure we have decrypted the private key of the partner
                var privateKey = Crypto.DecryptStringAES(sharedConnectorService.PrivateKey, Crypto.GetSharedSecret(Crypto.SharedSecret.Message));

                //Fetch configuration request message from the stream
                var configurationRequest = ConnectorServiceMessage.DeserializePayloadFromStream<Configuration.ConfigurationSynchronizationRequestMessage>(context.Request.InputStream, privateKey);

                //Get the configuration item from the payload
                var incomingConfig = configurationRequest.RawConfiguration;

                // Add and AddOrUpdate both insert the connector if it is missing and update it if
                // it is present.
                switch (configurationRequest.Change)
                {
                    case Configuration.ConfigurationChange.Add:
                    case Configuration.ConfigurationChange.AddOrUpdate:

                        // The existing connector is looked up by both name and id, so a matching
                        // id under a different name counts as new.
                        var connectorOnFlowHome = connectorSource.GetConnectorOrNull(incomingConfig.Name, incomingConfig.Id);

                        if (connectorOnFlowHome == null)
                        {
                            // For a new connector, configuration keys are converted to strings,
                            // Version comes from the connector service rather than the payload,
                            // and missing Tags become an empty string.
                            connectorOnFlowHome = new ServerConnector(incomingConfig.Name, incomingConfig.Description, incomingConfig.Species, incomingConfig.Configuration.ToDictionary(k => k.Key.ToString(), k => k.Value))
                            {
                                Id = incomingConfig.Id,
                                ConnectorService = incomingConfig.ConnectorServiceId,
                                RequiresAuthentication = incomingConfig.RequiresAuthentication,
                                ClientAuthDefinition = incomingConfig.RuntimeClientAuthentication,
                                ClientAuthDefinitionType = ParseAuthDefinitionType(incomingConfig.RuntimeAuthenticationType),
                                Version = sharedConnectorService.Version,
                                Tags = incomingConfig.Tags ?? ""
                            };
                        }
                        else
                        {
                            // Only configuration, authentication settings and tags are replaced on
                            // an existing connector; its name, description, species and version
                            // are kept.
                            connectorOnFlowHome.Configuration = incomingConfig.Configuration.ToDictionary(k => k.Key.ToString(), k => k.Value);
                            connectorOnFlowHome.RequiresAuthentication = incomingConfig.RequiresAuthentication;
                            connectorOnFlowHome.ClientAuthDefinition = incomingConfig.RuntimeClientAuthentication;
                            connectorOnFlowHome.ClientAuthDefinitionType = ParseAuthDefinitionType(incomingConfig.RuntimeAuthenticationType);
                            connectorOnFlowHome.Tags = incomingConfig.Tags ?? "";
                        }
                        connectorSource.StoreOrUpdateConnector(connectorOnFlowHome);
                        break;
                    // Deletion also matches on both name and id.
                    case Configuration.ConfigurationChange.Delete:
                        connectorSource.DeleteConnector(incomingConfig.Name, incomingConfig.Id);
                        break;
                    // Any other change value stores nothing, yet the request still ends with 200
                    // below.
                    default:
                        break;
                }

                context.Response.StatusCode = 200; //Ok
            }
            catch (CryptographicException ce)
            {
                // Error replies here pass an empty public key string to the writer, whereas the
                // asynchronous base passes the service's ServicePublicKey.
                var errorMessage = new ErrorResponseMessage { Code = ErrorCode.PayloadError, Message = ce.Message };
                context.Response.StatusCode = 575; //This error message shows in metadata and send design messages
                context.Response.ContentType = "application/xml";
                ConnectorServiceMessage.WriteMessageToStream<ErrorResponseMessage>(context.Response.OutputStream, context.Request.IsSecureConnection, "", errorMessage);
            }
            catch (Exception ex)
            {
                var errorMessage = new ErrorResponseMessage { Code = ErrorCode.Unspecified, Message = ex.Message };
                context.Response.StatusCode = 575; //This error message shows in metadata and send design messages
                context.Response.ContentType = "application/xml";
                ConnectorServiceMessage.WriteMessageToStream<ErrorResponseMessage>(context.Response.OutputStream, context.Request.IsSecureConnection, "", errorMessage);
            }
        }

        /// <summary>
        /// Maps the configuration's auth type string to the shared enum, ignoring case. For
        /// example, "oauth2authorizationcode" maps to OAuth2, while "OAuth2ClientCredentials",
        /// "OAuth2PasswordCredentials", null and any unrecognised text all map to None.
        /// </summary>
        private static Communication.DC.SharedClientAuthDefinitionType ParseAuthDefinitionType(string authDefinitionType)
        {
            if (authDefinitionType == null)
            {
                return Communication.DC.SharedClientAuthDefinitionType.None;
            }

            if (authDefinitionType.Equals("None", StringComparison.OrdinalIgnoreCase))
            {
                return Communication.DC.SharedClientAuthDefinitionType.None;
            }
            else if (authDefinitionType.Equals("Basic", StringComparison.OrdinalIgnoreCase))
            {
                return Communication.DC.SharedClientAuthDefinitionType.Basic;
            }
            else if (authDefinitionType.Equals("OAuth2", StringComparison.OrdinalIgnoreCase))
            {
                return Communication.DC.SharedClientAuthDefinitionType.OAuth2;
            }
            else if (authDefinitionType.Equals("OAuth2AuthorizationCode", StringComparison.OrdinalIgnoreCase))
            {
                return Communication.DC.SharedClientAuthDefinitionType.OAuth2;
            }
            else if (authDefinitionType.Equals("OAuth2ClientCredentials", StringComparison.OrdinalIgnoreCase))
            {
                return Communication.DC.SharedClientAuthDefinitionType.None;
            }
            else if (authDefinitionType.Equals("OAuth2PasswordCredentials", StringComparison.OrdinalIgnoreCase))
            {
                return Communication.DC.SharedClientAuthDefinitionType.None;
            }
            else if (authDefinitionType.Equals("OpenId", StringComparison.OrdinalIgnoreCase))
            {
                return Communication.DC.SharedClientAuthDefinitionType.OpenId;
            }
            return Communication.DC.SharedClientAuthDefinitionType.None;
        }
    }

    /// <summary>
    /// Receives the connector service's answer to a configuration request and hands it to the
    /// session that is waiting for it.
    /// </summary>
    public class ConnectorConfigurationChangeResponse : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Get message from post data in response
            var responseMessage = GetPayload<Configuration.ConfigurationSynchronizationResponseMessage>(context);

            // Null means GetPayload has already written an error reply.
            if (responseMessage == null)
            {
                return;
            }

            // Limits the wait for a pending session with this correlation id to 60 seconds. A
            // cancellation that surfaces as OperationCanceledException is turned into 204 by
            // ProcessRequestAsync.
            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
            {
                var pendingSession = await SynchronizationService.Configuration.GetPendingSession(responseMessage.CorrelationId, timeoutTokenSource.Token).ConfigureAwait(false);

                // The response is attached before Release so that the side woken by the semaphore
                // finds it already set.
                pendingSession.ResponseMessage = responseMessage;
                try
                {
                    pendingSession.SynchronizationSemaphore.Release();
                    context.Response.StatusCode = 200;
                }
                catch (ObjectDisposedException)
                {
                    // A disposed semaphore is taken to mean the waiting side has given up, so the
                    // caller receives a plain-text 408 explanation instead of 200.
                    var buffer = Encoding.UTF8.GetBytes("The partner timed out waiting for the connector service to respond");
                    await context.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length, timeoutTokenSource.Token);
                    context.Response.ContentType = "text/plain";
                    context.Response.StatusCode = 408;
                }
            }
        }
    }

    /// <summary>
    /// Long-poll endpoint through which a connector service fetches the next design request.
    /// </summary>
    public class ConnectorDesignPoll : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Setup linked cancellation token source that will cancel on a timeout or if the client cancels
            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(90)))
            using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(context.Response.ClientDisconnectedToken, timeoutTokenSource.Token))
            {
                // If the wait is cancelled and GetNewSession throws OperationCanceledException,
                // ProcessRequestAsync answers 204, which the connector treats as "nothing yet".
                var newSession = await SynchronizationService.Design.GetNewSession(tokenSource.Token).ConfigureAwait(false);

                // Covers a cancellation that arrived while a session was still returned: a session
                // not marked Abandoned is passed back to AddRequest, while an abandoned one ends
                // the poll with 204 and no body.
                if (tokenSource.IsCancellationRequested)
                {
                    if (!newSession.Abandoned)
                    {
                        SynchronizationService.Design.AddRequest(newSession);
                    }
                    else
                    {
                        context.Response.StatusCode = 204;
                        return;
                    }
                }

                // Reached when no cancellation occurred, or after a non-abandoned session was
                // passed to AddRequest; writes that session's request message with status 200.
                WriteResponseToPoll(context, newSession.RequestMessage);
            }
        }
    }

    /// <summary>
    /// Receives a design reply as raw bytes with a correlation id and passes it to the waiting
    /// design session.
    /// </summary>
    public class ConnectorDesignResponse : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Get message from post data in response
            var responseMessage = GetPayload(context);

            // Null means GetPayload has already written an error reply.
            if (responseMessage == null) return;

            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
            {
                var pendingSession = await SynchronizationService.Design.GetPendingSession(responseMessage.Item1, timeoutTokenSource.Token).ConfigureAwait(false);

                // Design replies are wrapped twice: the raw bytes go into a RelayMessage stamped
                // with the current UTC time, and that message goes inside a RelayMessageResponse.
                pendingSession.ResponseMessage = new RelayMessageResponse
                {
                    Message = new RelayMessage
                    {
                        Message = responseMessage.Item2,
                        CorrelationId = responseMessage.Item1,
                        CreationTime = DateTime.UtcNow
                    },
                };

                try
                {
                    pendingSession.SynchronizationSemaphore.Release();
                    context.Response.StatusCode = 200;
                }
                catch (ObjectDisposedException)
                {
                    // A disposed semaphore means the waiting side has already given up, so a
                    // plain-text 408 is returned.
                    var buffer = Encoding.UTF8.GetBytes("The partner timed out waiting for the connector service to respond");
                    await context.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length, timeoutTokenSource.Token);
                    context.Response.ContentType = "text/plain";
                    context.Response.StatusCode = 408;
                }
            }
        }
    }

    /// <summary>
    /// Receives an execution result as a typed message and hands it to the execution session with
    /// the matching correlation id.
    /// </summary>
    public class ConnectorExecutionResponse : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Get message from post data in response
            var responseMessage = GetPayload<ExecutionResponseMessage>(context);

            if (responseMessage == null)
            {
                return;
            }

            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
            {
                var pendingSession = await SynchronizationService.Execute.GetPendingSession(responseMessage.CorrelationId, timeoutTokenSource.Token).ConfigureAwait(false);

                // Set before Release so the woken waiter finds the result.
                pendingSession.ResponseMessage = responseMessage;

                try
                {
                    pendingSession.SynchronizationSemaphore.Release();
                    context.Response.StatusCode = 200;
                }
                catch (ObjectDisposedException)
                {
                    var buffer = Encoding.UTF8.GetBytes("The partner timed out waiting for the connector service to respond");
                    await context.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length, timeoutTokenSource.Token);
                    context.Response.ContentType = "text/plain";
                    context.Response.StatusCode = 408;
                }
            }
        }
    }

    /// <summary>
    /// Long-poll endpoint for configuration requests; it follows the same 90 second and
    /// client-disconnect rules as the design poll, but on the Configuration channel.
    /// </summary>
    public class ConnectorConfigurationPoll : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Setup linked cancellation token source that will cancel on a timeout or if the client cancels
            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(90)))
            using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(context.Response.ClientDisconnectedToken, timeoutTokenSource.Token))
            {
                var newSession = await SynchronizationService.Configuration.GetNewSession(tokenSource.Token).ConfigureAwait(false);

                // A non-abandoned session obtained despite cancellation is passed back to
                // AddRequest; an abandoned one ends with 204.
                if (tokenSource.IsCancellationRequested)
                {
                    if (!newSession.Abandoned)
                    {
                        SynchronizationService.Configuration.AddRequest(newSession);
                    }
                    else
                    {
                        context.Response.StatusCode = 204;
                        return;
                    }
                }
                WriteResponseToPoll(context, newSession.RequestMessage);
            }
        }
    }

    /// <summary>
    /// Long-poll endpoint for execution requests on the Execute channel, with the same timeout and
    /// cancellation handling as the other polls.
    /// </summary>
    public class ConnectorExecutionPoll : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Setup linked cancellation token source that will cancel on a timeout or if the client cancels
            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(90)))
            using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(context.Response.ClientDisconnectedToken, timeoutTokenSource.Token))
            {
                var newSession = await SynchronizationService.Execute.GetNewSession(tokenSource.Token).ConfigureAwait(false);

                if (tokenSource.IsCancellationRequested)
                {
                    if (!newSession.Abandoned)
                    {
                        SynchronizationService.Execute.AddRequest(newSession);
                    }
                    else
                    {
                        context.Response.StatusCode = 204;
                        return;
                    }
                }
                WriteResponseToPoll(context, newSession.RequestMessage);
            }
        }
    }

    /// <summary>
    /// Long-poll endpoint for metadata requests on the Metadata channel, with the same timeout and
    /// cancellation handling as the other polls.
    /// </summary>
    public class ConnectorMetadataPoll : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Setup linked cancellation token source that will cancel on a timeout or if the client cancels
            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(90)))
            using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(context.Response.ClientDisconnectedToken, timeoutTokenSource.Token))
            {
                var newSession = await SynchronizationService.Metadata.GetNewSession(tokenSource.Token).ConfigureAwait(false);

                if (tokenSource.IsCancellationRequested)
                {
                    if (!newSession.Abandoned)
                    {
                        SynchronizationService.Metadata.AddRequest(newSession);
                    }
                    else
                    {
                        context.Response.StatusCode = 204;
                        return;
                    }
                }
                WriteResponseToPoll(context, newSession.RequestMessage);
            }
        }
    }

    /// <summary>
    /// Receives a metadata reply as raw bytes with a correlation id and passes it to the waiting
    /// metadata session.
    /// </summary>
    public class ConnectorMetadataResponse : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Get message from post data in response
            var responseMessage = GetPayload(context);

            if (responseMessage == null) return;

            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
            {
                var pendingSession = await SynchronizationService.Metadata.GetPendingSession(responseMessage.Item1, timeoutTokenSource.Token).ConfigureAwait(false);

                // Unlike design replies, the metadata RelayMessage is attached directly, without a
                // RelayMessageResponse wrapper.
                pendingSession.ResponseMessage = new RelayMessage
                {
                    Message = responseMessage.Item2,
                    CorrelationId = responseMessage.Item1,
                    CreationTime = DateTime.UtcNow
                };

                try
                {
                    pendingSession.SynchronizationSemaphore.Release();
                    context.Response.StatusCode = 200;
                }
                catch (ObjectDisposedException)
                {
                    var buffer = Encoding.UTF8.GetBytes("The partner timed out waiting for the connector service to respond");
                    await context.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length, timeoutTokenSource.Token);
                    context.Response.ContentType = "text/plain";
                    context.Response.StatusCode = 408;
                }
            }
        }
    }

    /// <summary>
    /// Long-poll endpoint for miscellaneous operation requests on the Miscellaneous channel, with
    /// the same timeout and cancellation handling as the other polls.
    /// </summary>
    public class ConnectorMiscOperationPoll : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Setup linked cancellation token source that will cancel on a timeout or if the client cancels
            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(90)))
            using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(context.Response.ClientDisconnectedToken, timeoutTokenSource.Token))
            {
                var newSession = await SynchronizationService.Miscellaneous.GetNewSession(tokenSource.Token).ConfigureAwait(false);

                if (tokenSource.IsCancellationRequested)
                {
                    if (!newSession.Abandoned)
                    {
                        SynchronizationService.Miscellaneous.AddRequest(newSession);
                    }
                    else
                    {
                        context.Response.StatusCode = 204;
                        return;
                    }
                }
                WriteResponseToPoll(context, newSession.RequestMessage);
            }
        }
    }

    /// <summary>
    /// Receives a typed miscellaneous operation result and hands it to the pending Miscellaneous
    /// session with the matching correlation id.
    /// </summary>
    public class ConnectorMiscOperationResponse : ConnectorBaseHandlerAsync
    {
        protected override async Task DoProcessRequest(HttpContext context)
        {
            //Get message from post data in response
            var responseMessage = GetPayload<Misc.MiscOperationResponseMessage>(context);

            if (responseMessage == null)
            {
                return;
            }

            using (var timeoutTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
            {
                var pendingSession = await SynchronizationService.Miscellaneous.GetPendingSession(responseMessage.CorrelationId, timeoutTokenSource.Token).ConfigureAwait(false);

                pendingSession.ResponseMessage = responseMessage;

                try
                {
                    pendingSession.SynchronizationSemaphore.Release();
                    context.Response.StatusCode = 200;
                }
                catch (ObjectDisposedException)
                {
                    // A disposed semaphore means the waiting side gave up before this reply
                    // arrived, so the caller receives a plain-text 408.
                    var buffer = Encoding.UTF8.GetBytes("The partner timed out waiting for the connector service to respond");
                    await context.Response.OutputStream.WriteAsync(buffer, 0, buffer.Length, timeoutTokenSource.Token).ConfigureAwait(false);
                    context.Response.ContentType = "text/plain";
                    context.Response.StatusCode = 408;
                }
            }
        }
    }
}
