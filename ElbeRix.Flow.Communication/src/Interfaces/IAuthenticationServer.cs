/*
 * Declares the asynchronous calls that open, restore, take over and end a session, plus the
 * server, OpenID and external credential information asked for before log-in. Unlike the generic
 * administration interfaces, it passes session and sitting as plain Guid keys, and the information
 * calls take no sitting at all.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the log-in, session and sitting calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IAuthenticationServer
    {
        Task<FlowServerResponse<SharedRequiredCredentialCollection>> GetExternalCredentialsInfo(string userName, SharedClientType clientType);
        Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration();
        Task<FlowServerResponse<SharedServerInfo>> GetServerInfo();
        /// <summary>
        /// Each log-in variant answers with a SharedSession, and only this one takes a slimLogin
        /// flag.
        /// </summary>
        Task<FlowServerResponse<SharedSession>> LogIn(string userName, string deviceId, string deviceName, SharedClientType operatingSystem, SharedFlowCredential flowCredential, bool slimLogin);
        Task<FlowServerResponse<SharedSession>> LogInPreAuthenticated(string userName, string deviceId, SharedClientType operatingSystem, string commonSecret);
        Task<FlowServerResponse<SharedSession>> LogInWithOpenid(string idToken, string deviceId, string deviceName, SharedClientType operatingSystem);
        Task<FlowServerResponse<SharedSession>> LogInWithOpenidWithExternalCredentials(string deviceId, string deviceName, SharedClientType operatingSystem, SharedOpenIdFlowCredential openIdFlowCredential);
        Task<FlowServerResponse<string>> LogOut(Guid sessionKey, Guid sittingKey);
        Task<FlowServerResponse<SharedSession>> RestoreSession(Guid sittingKey);
        Task<FlowServerResponse<bool?>> TakeSession(Guid sessionKey, Guid sittingKey);
        /// <summary>
        /// Answers with FlowServerVoidResponse, so only its Failure tells whether the check failed.
        /// </summary>
        Task<FlowServerVoidResponse> ValidateSitting(Guid sittingKey);
    }
}
