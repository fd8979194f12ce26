/*
 * Sends push notifications to an external push service over HTTP and applies the service's token
 * feedback to the stored device tokens. The constructor resolves the service base address from app
 * settings once. SendPushNotification checks the license key and address, then posts a JSON model
 * from a background task with the license key as a header. On a successful status, the response
 * stream goes to HandlePushNotificationResponse, which deserializes a list of results and passes
 * rejected or replaced tokens to the session service. The HTTP client and JSON serializer are
 * instance fields shared by every send.
 */
#region references

using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Framework.Util;
using ElbeRix.PushService.Shared.Enums.v1_0;
using ElbeRix.PushService.Shared.Models.v1_0;
using JsonReader = Newtonsoft.Json.JsonReader;
using JsonTextReader = Newtonsoft.Json.JsonTextReader;
using JsonTextWriter = Newtonsoft.Json.JsonTextWriter;
using JsonWriter = Newtonsoft.Json.JsonWriter;

#endregion

namespace ElbeRix.Flow.Server.SharedServices.PushNotifications
{
    public class PushNotificationService : IPushNotificationService
    {
        private const string PushServiceUrlKey = "PushServiceServerAddress";
        private const string FallbackPushServiceUrl = "https://push.pushrelay.example";

        /// <summary>
        /// A single client per service instance is reused for every request; gzip and deflate
        /// decompression means the response stream handed to HandlePushNotificationResponse is
        /// already plain JSON.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient(new HttpClientHandler
        {
            AutomaticDecompression = System.Net.DecompressionMethods.GZip |
                                     System.Net.DecompressionMethods.Deflate
        });

        private readonly ISessionService _sessionService;
        private readonly IServerLicense _serverLicense;
        private readonly ILogger _logger;
        private readonly string _pushServiceBaseUrl;
        private readonly JsonSerializer _serializer;

        public PushNotificationService(ISessionService sessionService, ILogger logger, IServerLicense serverLicense)
        {
            _sessionService = sessionService;
            _logger = logger;
            _serverLicense = serverLicense;
            // Falls back to the built-in address when the setting is missing or empty, so the
            // empty-address check below cannot fire from config.
            _pushServiceBaseUrl = ConfigurationManager.AppSettings.AllKeys.Any(x => x.Equals(PushServiceUrlKey)) &&
                                  !string.IsNullOrEmpty(ConfigurationManager.AppSettings[PushServiceUrlKey])
                ? ConfigurationManager.AppSettings[PushServiceUrlKey]
                : FallbackPushServiceUrl;
            // This serializer is used only to read responses; the request body is written with
            // JsonConvert instead.
            _serializer = new JsonSerializer();
        }

        public void SendPushNotification(IEnumerable<Tuple<string, SharedClientType>> recipients,
            PushNotificationType notificationType, string title, string body, string icon, string themeColor,
            Guid executionId, Guid processId, string helpRequestId)
        {
            // Without a license key nothing is sent, because the key is the only credential sent
            // with the request.
            if (string.IsNullOrEmpty(_serverLicense.LicenseKey))
            {
                _logger.LogError("No license key available, push notification is not being sent.");
                return;
            }

            if (string.IsNullOrEmpty(_pushServiceBaseUrl))
            {
                _logger.LogError("Address to the push service is not available, push notification is not being sent.");
                return;
            }

            // Sending is fire-and-forget: the caller returns at once and every failure is only
            // logged, never reported back.
            Task.Run(async () =>
            {
                try
                {
                    // The recipients sequence is first enumerated here, inside the background
                    // task, so a lazy sequence runs after the caller has returned. Each (Item1,
                    // client type) tuple becomes a pair keyed by the client type's name, so
                    // ("tok1", X) becomes ("X", "tok1"). The running assembly's version is sent
                    // along.
                    var validNotificationRequest = new PushNotificationModel(title, body, icon, themeColor, executionId,
                        processId, notificationType, helpRequestId,
                        recipients.Select(x => new KeyValuePair<string, string>(x.Item2.ToString(), x.Item1))
                            .ToList(),
                        AssemblyUtil.GetAssemblyVersion(GetType()).VersionInfo);
                    // The absolute path replaces any path in the base address; only scheme, host
                    // and port are kept.
                    var uri = new Uri(new Uri(_pushServiceBaseUrl), "/api/v1.0/push/notifications");
                    var jsonContent =
                        new StringContent(JsonConvert.SerializeObject(validNotificationRequest), Encoding.UTF8,
                            "application/json");
                    var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, uri) {Content = jsonContent};
                    // The key goes on this request only, not on the shared client's default
                    // headers; the call skips header format validation.
                    httpRequestMessage.Headers.TryAddWithoutValidation("LicenseKey", _serverLicense.LicenseKey);
                    var httpResponseMessage = await _httpClient.SendAsync(httpRequestMessage);
                    // On a failure status the body is not read; only the status code and response
                    // summary are logged.
                    if (httpResponseMessage.IsSuccessStatusCode)
                    {
                        // HandlePushNotificationResponse wraps this stream in a StreamReader,
                        // which disposes it when reading ends.
                        var stream = await httpResponseMessage.Content.ReadAsStreamAsync();
                        HandlePushNotificationResponse(stream);
                    }
                    else
                    {
                        _logger.LogError(
                            $"PushService failed to handle the request, or the service is unreachable on: {uri}, error code: {httpResponseMessage.StatusCode}, {httpResponseMessage}");
                    }
                }
                catch (Exception e)
                {
                    // This also catches exceptions raised while handling a successful response,
                    // such as a deserialization error or a failing token replacement, and logs
                    // them with the base address rather than the full request address.
                    _logger.LogError(e,
                        "PushService failed to handle the request, or the service is unreachable on base: " +
                        _pushServiceBaseUrl);
                }
            });
        }

        private void HandlePushNotificationResponse(Stream stream)
        {
            // A missing or unreadable stream is ignored without logging, so no tokens change.
            if (stream == null || !stream.CanRead)
            {
                return;
            }

            using (var sr = new StreamReader(stream))
            using (var jsonTextReader = new JsonTextReader(sr))
            {
                // Each result is handled separately; an invalid result is logged and skipped
                // without stopping the others.
                _serializer.Deserialize<List<PushNotificationResultModel>>(jsonTextReader)
                    .ForEach(response =>
                    {
                        // A result flagged invalid is logged and none of its token lists are
                        // applied.
                        if (!response.ValidNotification)
                        {
                            _logger.LogError(
                                "The push service was unable to handle the notification request from flow server.");
                            return;
                        }

                        // A valid result without details needs no token changes.
                        if (!response.ContainsNotificationDetails)
                        {
                            return;
                        }

                        // Tokens the service rejects are cleared by setting them to empty, and
                        // replaced tokens are changed to their new values.
                        response.InvalidTokens.ForEach(t => _sessionService.ReplaceDeviceToken(t, string.Empty));
                        // Each pair maps an old token (Key) to its new value; invalid tokens are
                        // cleared before any replacements are applied for the same result.
                        response.ReplacedTokens.ForEach(r =>
                            _sessionService.ReplaceDeviceToken(r.Key, r.Value));
                    });
            }
        }
    }
}
