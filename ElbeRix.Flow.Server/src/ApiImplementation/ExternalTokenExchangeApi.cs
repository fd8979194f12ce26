/*
 * Exchanges an OAuth 2.0 authorization code, or a refresh token, for an access token at the token
 * endpoint set on a connector, and returns the result as shared connector authentication info.
 * Both public entry points go through Execute. Execute checks the request, loads and decrypts the
 * connector's authentication definition, and parses its token URL before it runs the
 * grant-specific step. Authenticate and Refresh then post a form-encoded body through the single
 * HttpClient the service owns. A non-200 reply becomes a failure built from the provider's error
 * JSON when that JSON has one. A successful body is mapped through TokenResponse.
 */
using Newtonsoft.Json;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.SharedServices.Connector;
using ElbeRix.Cryptography;
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.Interfaces;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    /// <summary>
    /// Keeps one HttpClient for its whole lifetime, shared by every exchange; Dispose releases it.
    /// </summary>
    public sealed class ExternalTokenExchangeService : IExternalTokenExchangeService, IFlowServerGateway, IDisposable
    {
        private readonly INcLogger _logger;
        private readonly IConnectorSource _connectorSource;
        /// <summary>
        /// Not readonly, so that Dispose can clear it after releasing it.
        /// </summary>
        private HttpClient _client;
        private readonly AuthenticationDefinitionParser _parser = new AuthenticationDefinitionParser();
        /// <summary>
        /// One serializer instance reads both error bodies and token bodies.
        /// </summary>
        private readonly JsonSerializer _serializer = JsonSerializer.Create();

        public ExternalTokenExchangeService(INcLogger logger, IConnectorSource connectorSource, HttpMessageHandler httpMessageHandler)
        {
            _logger = logger;
            _connectorSource = connectorSource;
            // An HttpClient built this way disposes the given handler when it is disposed, so the
            // handler belongs to this service from here on.
            _client = new HttpClient(httpMessageHandler);
        }

        public async Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> ExchangeCode(SharedExternalAuthenticationExchangeRequest exchangeRequest)
        {
            // The null-conditional reads let a null request reach Execute, which rejects it before
            // the lambda can dereference it.
            return await Execute(exchangeRequest, exchangeRequest?.ConnectorInstanceName, exchangeRequest?.ConnectorInstanceId, (def, uri) => Authenticate(exchangeRequest, def, uri)).ConfigureAwait(false);
        }

        public async Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> RefreshToken(SharedExternalRefreshExchangeRequest exchangeRequest)
        {
            return await Execute(exchangeRequest, exchangeRequest?.ConnectorInstanceName, exchangeRequest?.ConnectorInstanceId, (def, uri) => Refresh(exchangeRequest, def, uri)).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the shared checks in a fixed order: request present, connector found, definition
        /// type neither None nor Basic, client id set, token URL absolute. It returns on the first
        /// failure and calls the grant step only when all checks pass, passing the definition and
        /// the parsed URI.
        /// </summary>
        private async Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> Execute<T>(T exchangeRequest, string connectorInstanceName, Guid? connectorInstanceId, Func<ServerAuthenticationDefinition, Uri, Task<FlowServerResponse<SharedConnectorAuthenticationInfo>>> task)
        {
            if (exchangeRequest == null)
            {
                _logger.LogInfo("[ExternalTokenExchangeService] ExchangeCode - Incoming request DTO is not present");
                return ServerFailure.ExternalExchangeFailure("Invalid exchange request");
            }

            var authDef = GetAuthenticationDefinitionOrNull(connectorInstanceName, connectorInstanceId);
            if (authDef == null)
            {
                _logger.LogError("[ExternalTokenExchangeService] ExchangeCode - Unable find the connector associated with the exchange request - '" + connectorInstanceName + "'");
                return ServerFailure.ExternalExchangeFailure("Unable to find the connector associated with the exchange request");
            }

            // Any definition type other than None or Basic is allowed to continue to the token
            // exchange.
            if (authDef.DefinitionType == SharedClientAuthDefinitionType.None || authDef.DefinitionType == SharedClientAuthDefinitionType.Basic)
            {
                _logger.LogError("[ExternalTokenExchangeService] ExchangeCode - Connector specified is not configured for exchange request - '" + connectorInstanceName + "'");
                return ServerFailure.ExternalExchangeFailure("Connector specified is not configured for exchange request");
            }

            if (string.IsNullOrWhiteSpace(authDef.ClientId))
            {
                _logger.LogError("[ExternalTokenExchangeService] ExchangeCode - Invalid client id configured for connector - '" + connectorInstanceName + "'");
                return ServerFailure.ExternalExchangeFailure("Invalid client id configured for connector");
            }

            // A value without a scheme, such as oauth/token, fails TryCreate with UriKind.Absolute
            // and stops the request here.
            if (!Uri.TryCreate(authDef.TokenUrl, UriKind.Absolute, out Uri tokenUri))
            {
                _logger.LogError("[ExternalTokenExchangeService] ExchangeCode - Invalid token url configured for connector - '" + connectorInstanceName + "'");
                return ServerFailure.ExternalExchangeFailure("Invalid token url configured for connector");
            }
            
            return await task(authDef, tokenUri).ConfigureAwait(false);
        }

        private ServerAuthenticationDefinition GetAuthenticationDefinitionOrNull(string connectorInstanceName, Guid? connectorInstanceId)
        {
            // Looks up by name and id first. If an id was given and that lookup misses, it retries
            // by name alone, so an unmatched id still resolves by name. With no id, a miss is
            // final and the method returns null.
            var connector = _connectorSource.GetConnectorOrNull(connectorInstanceName, connectorInstanceId) ?? (connectorInstanceId.HasValue ? _connectorSource.GetConnectorOrNull(connectorInstanceName, null) : null);
            if (connector == null)
            {
                return null;
            }

            var authDefinition = _parser.ServerParse(connector.ClientAuthDefinition, connector.ClientAuthDefinitionType);
            // Only a stored, non-empty secret is decrypted, using the FlowServer shared secret. If
            // decryption yields null or empty, the grant steps send no client_secret field at all.
            if (!string.IsNullOrEmpty(authDefinition.Secret))
            {
                authDefinition.Secret = Crypto.DecryptStringAESOrNull(authDefinition.Secret, Crypto.GetSharedSecret(Crypto.SharedSecret.FlowServer));
            }
            return authDefinition;
        }

        private async Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> Authenticate(SharedExternalAuthenticationExchangeRequest exchangeRequest, ServerAuthenticationDefinition authenticationDefinition, Uri tokenUri)
        {
            try
            {
                // The authorization_code grant needs both the code and the redirect URI. They are
                // checked here rather than in Execute because refresh requests carry different
                // fields.
                if (string.IsNullOrEmpty(exchangeRequest.Code))
                {
                    return ServerFailure.ExternalExchangeFailure("Failure - missing code in exchange request.");
                }
                if (string.IsNullOrEmpty(exchangeRequest.RedirectUri))
                {
                    return ServerFailure.ExternalExchangeFailure("Failure - missing redirect uri in exchange request.");
                }

                var data = new Dictionary<string, string>() {
                    { "client_id", authenticationDefinition.ClientId },
                    { "grant_type", "authorization_code" },
                    { "code", exchangeRequest.Code },
                    { "redirect_uri", exchangeRequest.RedirectUri }
                };

                // client_secret is added only when a secret is configured. code_verifier is added
                // only when the caller supplied a PKCE verifier.
                if (!string.IsNullOrEmpty(authenticationDefinition.Secret))
                {
                    data.Add("client_secret", authenticationDefinition.Secret);
                }
                if (!string.IsNullOrEmpty(exchangeRequest.Verifier))
                {
                    data.Add("code_verifier", exchangeRequest.Verifier);
                }

                using (var content = new FormUrlEncodedContent(data))
                {
                    HttpResponseMessage response = await _client.PostAsync(tokenUri, content).ConfigureAwait(false);
                    // Any status other than exactly 200 counts as a failure, including other 2xx
                    // codes such as 201.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        if (response.Content != null)
                        {
                            // read error response for connector instance to know what to do
                            using (var streamReader = new System.IO.StreamReader(await response.Content.ReadAsStreamAsync().ConfigureAwait(false)))
                            using (var jsonReader = new JsonTextReader(streamReader))
                            {
                                // A body that is not valid JSON makes Deserialize throw, and the
                                // catch below turns that into "Token exchange failed". A body that
                                // yields no object, or no error field, falls through to the
                                // status-code message.
                                var errorResponse = _serializer.Deserialize<ErrorResponse>(jsonReader);
                                // An error with a description gives, for example, "Error status
                                // code: invalid_grant, Code expired". An error without a
                                // description skips this branch and is caught by the next check,
                                // which reports "no error description".
                                if (!string.IsNullOrWhiteSpace(errorResponse?.Error))
                                {
                                    if (!string.IsNullOrWhiteSpace(errorResponse?.ErrorDesc))
                                    {
                                        return ServerFailure.ExternalExchangeFailure($"Error status code: {errorResponse.Error}, {errorResponse.ErrorDesc}");
                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(errorResponse?.Error))
                                {
                                    return ServerFailure.ExternalExchangeFailure($"Error status code: {errorResponse.Error}, no error description");
                                }
                            }
                        }
                        return ServerFailure.ExternalExchangeFailure($"Status code from authenticate was not OK (200) - status: {response.StatusCode}");
                    }

                    // Reads a 200 body as a token response. A success reply without access_token
                    // is still returned as a failure.
                    using (var streamReader = new System.IO.StreamReader(await response.Content.ReadAsStreamAsync().ConfigureAwait(false)))
                    using (var jsonReader = new JsonTextReader(streamReader))
                    {
                        var tokenResponse = _serializer.Deserialize<TokenResponse>(jsonReader);

                        return !string.IsNullOrEmpty(tokenResponse?.AccessToken) ?
                            new FlowServerResponse<SharedConnectorAuthenticationInfo>(tokenResponse.ToShared(authenticationDefinition.DefinitionType, exchangeRequest.ConnectorInstanceName, exchangeRequest.ConnectorInstanceId)) :
                            ServerFailure.ExternalExchangeFailure("Valid request, but failed getting access token on code exchange");
                    }
                }
            }
            catch (Exception exc)
            {
                // Network faults, timeouts and JSON parse errors all end up here. They are logged
                // with the exception and return a fixed message.
                _logger.LogError($"[ExternalTokenExchangeService] Error thrown in authentication code exchange", exc);
                return ServerFailure.ExternalExchangeFailure("Token exchange failed");
            }
        }

        private async Task<FlowServerResponse<SharedConnectorAuthenticationInfo>> Refresh(SharedExternalRefreshExchangeRequest exchangeRequest, ServerAuthenticationDefinition authenticationDefinition, Uri tokenUri)
        {
            try
            {
                // Mirrors Authenticate, but requires the refresh token instead of a code and never
                // sends a code_verifier.
                if (string.IsNullOrEmpty(exchangeRequest.RefreshToken))
                {
                    return ServerFailure.ExternalExchangeFailure("Failure - missing refresh token in refresh request.");
                }
                if (string.IsNullOrEmpty(exchangeRequest.RedirectUri))
                {
                    return ServerFailure.ExternalExchangeFailure("Failure - missing redirect uri in refresh request.");
                }

                var data = new Dictionary<string, string>() {
                    { "client_id", authenticationDefinition.ClientId },
                    { "grant_type", "refresh_token" },
                    { "refresh_token", exchangeRequest.RefreshToken },
                    { "redirect_uri", exchangeRequest.RedirectUri }
                };
                if (!string.IsNullOrEmpty(authenticationDefinition.Secret))
                {
                    data.Add("client_secret", authenticationDefinition.Secret);
                }

                using (var content = new FormUrlEncodedContent(data))
                {
                    var response = await _client.PostAsync(tokenUri, content).ConfigureAwait(false);

                    // Unlike Authenticate, the reply is reported in detail only when it has both
                    // error and error_description, formatted as "error: description". Otherwise
                    // the message does not include the status code.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        // read error response for connector instance to know what to do
                        if (response.Content != null)
                        {
                            using (var streamReader = new System.IO.StreamReader(await response.Content.ReadAsStreamAsync().ConfigureAwait(false)))
                            using (var jsonReader = new JsonTextReader(streamReader))
                            {
                                var errorResponse = _serializer.Deserialize<ErrorResponse>(jsonReader);
                                if (!string.IsNullOrWhiteSpace(errorResponse?.Error) && !string.IsNullOrWhiteSpace(errorResponse?.ErrorDesc))
                                {
                                    return ServerFailure.ExternalExchangeFailure($"{errorResponse.Error}: {errorResponse.ErrorDesc}");
                                }
                            }
                        }
                        return ServerFailure.ExternalExchangeFailure("Status code from refresh with was not OK");
                    }

                    using (var streamReader = new System.IO.StreamReader(await response.Content.ReadAsStreamAsync().ConfigureAwait(false)))
                    using (var jsonReader = new JsonTextReader(streamReader))
                    {
                        var tokenResponse = _serializer.Deserialize<TokenResponse>(jsonReader);
                        // If the provider returns no new refresh_token, the result's Refresh is
                        // null.
                        return !string.IsNullOrEmpty(tokenResponse?.AccessToken) ?
                            new FlowServerResponse<SharedConnectorAuthenticationInfo>(tokenResponse.ToShared(authenticationDefinition.DefinitionType, exchangeRequest.ConnectorInstanceName, exchangeRequest.ConnectorInstanceId)) :
                            ServerFailure.ExternalExchangeFailure("Valid request, but failed getting access token on refresh");
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.LogError($"[ExternalTokenExchangeService] Error thrown in authentication refresh exchange", exc);
                return ServerFailure.ExternalExchangeFailure("Refresh exchange failed");
            }
        }

        /// <summary>
        /// Second and later calls do nothing, because the client is set to null after it is
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_client != null)
                {
                    _client.Dispose();
                    _client = null;
                }
            }
        }
    }

    /// <summary>
    /// Maps the standard OAuth token JSON. Missing fields deserialize as null, or as 0 for
    /// expires_in.
    /// </summary>
    internal class TokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        /// <summary>
        /// ExpireTime counts from _time, the moment this object was created during deserialization,
        /// not from when the request was sent. For example, expires_in 3600 read at time T gives T
        /// plus one hour. A missing expires_in gives an expiry equal to _time itself.
        /// </summary>
        public SharedConnectorAuthenticationInfo ToShared(SharedClientAuthDefinitionType authDefinitionType, string connectorInstanceName, Guid? connectorInstanceId)
        {
            return new SharedConnectorAuthenticationInfo()
            {
                AuthDefinitionType = authDefinitionType,
                ConnectorInstanceName = connectorInstanceName,
                ConnectorInstanceId = connectorInstanceId,
                Credential = AccessToken,
                Refresh = RefreshToken,
                ExpireTime = new DateTimeOffset(_time.AddSeconds(ExpiresIn))
            };
        }

        /// <summary>
        /// Captured in UTC once per instance by the field initializer, which runs before Json.NET
        /// fills in the properties.
        /// </summary>
        private readonly DateTime _time = DateTime.UtcNow;
    }

    /// <summary>
    /// Holds the error and error_description fields that an OAuth token endpoint returns on
    /// failure.
    /// </summary>
    internal class ErrorResponse
    {
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDesc { get; set; }
    }
}
