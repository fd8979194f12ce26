/*
 * Maps each IAuthenticationServer call onto one GET or POST against a handler under
 * api/Authentication/ through the RemoteServerBase helpers. The login and discovery calls send no
 * sitting key, while RestoreSession, ValidateSitting, LogOut and TakeSession send it in the
 * SITTING_KEY header. Parameter values pass through RemoteServerBase.Format, and POST bodies are
 * the serialized credential or token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Remote
{
    /// <summary>
    /// The server's Authentication handlers (ElbeRix.Flow.Server, src/API/Authentication) over a channel.
    /// </summary>
    public class RemoteAuthenticationServer : RemoteServerBase, IAuthenticationServer
    {
        /// <summary>
        /// Handler paths are this prefix plus the handler name, which the channel then joins to the
        /// server address.
        /// </summary>
        private const string Api = "api/Authentication/";

        public RemoteAuthenticationServer(IRemoteChannel channel, ISerializer serializer, IDiagnosticConfiguration diagnosticConfiguration)
            : base(channel, serializer)
        {
            DiagnosticConfiguration = diagnosticConfiguration;
        }

        public IDiagnosticConfiguration DiagnosticConfiguration { get; }

        /// <summary>
        /// CLIENT_TYPE is formatted by RemoteServerBase.Format, and a null userName drops USER_NAME
        /// from the query.
        /// </summary>
        public Task<FlowServerResponse<SharedRequiredCredentialCollection>> GetExternalCredentialsInfo(string userName, SharedClientType clientType)
            => Get<SharedRequiredCredentialCollection>(Api + "GetExternalCredentialsInfo", null, P("USER_NAME", userName), P("CLIENT_TYPE", clientType));

        public Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration()
            => Get<SharedUltimateOpenIdConfiguration>(Api + "GetOpenIdConfiguration", null);

        public Task<FlowServerResponse<SharedServerInfo>> GetServerInfo()
            => Get<SharedServerInfo>(Api + "GetServerInfo", null);

        /// <summary>
        /// The credential is the serialized body. Device id and name fall back to empty strings, so
        /// those parameters are sent empty instead of dropped, while a null userName is still
        /// dropped.
        /// </summary>
        public Task<FlowServerResponse<SharedSession>> LogIn(string userName, string deviceId, string deviceName, SharedClientType operatingSystem, SharedFlowCredential flowCredential, bool slimLogin)
            => Post<SharedSession>(Api + "LogIn", null, flowCredential, P("USER_NAME", userName), P("DEVICE_ID", deviceId ?? ""),
                P("OPERATING_SYSTEM", operatingSystem), P("DEVICE_NAME", deviceName ?? ""), P("SLIM_LOGIN", slimLogin));

        /// <summary>
        /// Every string is defaulted to empty, so all four parameters always appear in the query.
        /// </summary>
        public Task<FlowServerResponse<SharedSession>> LogInPreAuthenticated(string userName, string deviceId, SharedClientType operatingSystem, string commonSecret)
            => Get<SharedSession>(Api + "LogInPreAuthenticated", null, P("USER_NAME", userName ?? ""), P("DEVICE_ID", deviceId ?? ""),
                P("OPERATING_SYSTEM", operatingSystem), P("SECRET_TOKEN", commonSecret ?? ""));

        /// <summary>
        /// The id token goes through the serializer like any object body, not as raw text the way
        /// PostText would send it.
        /// </summary>
        public Task<FlowServerResponse<SharedSession>> LogInWithOpenid(string idToken, string deviceId, string deviceName, SharedClientType operatingSystem)
            => Post<SharedSession>(Api + "LogInWithOpenid", null, idToken, P("DEVICE_ID", deviceId ?? ""), P("OPERATING_SYSTEM", operatingSystem), P("DEVICE_NAME", deviceName ?? ""));

        public Task<FlowServerResponse<SharedSession>> LogInWithOpenidWithExternalCredentials(string deviceId, string deviceName, SharedClientType operatingSystem, SharedOpenIdFlowCredential openIdFlowCredential)
            => Post<SharedSession>(Api + "LogInWithOpenidWithFlowCredentials", null, openIdFlowCredential, P("DEVICE_ID", deviceId ?? ""),
                P("OPERATING_SYSTEM", operatingSystem), P("DEVICE_NAME", deviceName ?? ""));

        /// <summary>
        /// Because Send gets no parameters and SESSION_KEY comes through its headers argument, the
        /// session key travels as a request header after SITTING_KEY, percent-escaped by the
        /// channel.
        /// </summary>
        public Task<FlowServerResponse<string>> LogOut(Guid sessionKey, Guid sittingKey)
            => Send<string>("GET", Api + "LogOut", sittingKey, null, false, null, CancellationToken.None, new[] { P("SESSION_KEY", sessionKey) });

        /// <summary>
        /// Only the sitting key header says which session to restore; no query parameters are sent.
        /// </summary>
        public Task<FlowServerResponse<SharedSession>> RestoreSession(Guid sittingKey)
            => Get<SharedSession>(Api + "RestoreSession", sittingKey);

        /// <summary>
        /// Uses the same header layout as LogOut, and the nullable bool is read from the response
        /// document.
        /// </summary>
        public Task<FlowServerResponse<bool?>> TakeSession(Guid sessionKey, Guid sittingKey)
            => Send<bool?>("GET", Api + "TakeSession", sittingKey, null, false, null, CancellationToken.None, new[] { P("SESSION_KEY", sessionKey) });

        /// <summary>
        /// The handler's Result is discarded, and only a failure is carried into the void response.
        /// </summary>
        public Task<FlowServerVoidResponse> ValidateSitting(Guid sittingKey)
            => GetVoid(Api + "ValidateSitting", sittingKey);
    }
}
