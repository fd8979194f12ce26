/*
 * Implements the authentication server contract as an abstract pass-through: each method hands its
 * arguments unchanged to one wrapped server and returns that server's task as-is. Nothing is
 * awaited, caught or altered here, so results, faults and cancellations reach the caller exactly
 * as the inner server produced them. The wrapped server is fixed at construction. Decorators can
 * therefore be chained by passing one into the next's constructor, and calls enter at the
 * outermost one.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    /// <summary>
    /// Base for decorators. Every member passes the call straight to the wrapped server, so a
    /// subclass overrides only the calls it wants to change.
    /// </summary>
    public abstract class AuthenticationServerDecorator : IAuthenticationServer
    {
        /// <summary>
        /// The only state; set once in the constructor and never reassigned. Being private, a
        /// subclass reaches the inner server only through the base members, so an override that
        /// wants the default behaviour calls base.
        /// </summary>
        private readonly IAuthenticationServer _inner;

        /// <summary>
        /// Protected because the class is abstract, so only subclasses can supply the server to
        /// wrap.
        /// </summary>
        protected AuthenticationServerDecorator(IAuthenticationServer inner)
        {
            // Refuses a null inner server at construction, so no forwarding call needs its own
            // null check.
            _inner = inner ?? throw new ArgumentNullException("inner");
        }

        public virtual Task<FlowServerResponse<SharedRequiredCredentialCollection>> GetExternalCredentialsInfo(
            string userName, SharedClientType clientType)
        {
            // Returning the inner task directly, rather than awaiting it, adds no async state
            // machine and leaves exceptions on the returned task untouched.
            return _inner.GetExternalCredentialsInfo(userName, clientType);
        }

        public virtual Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration()
        {
            return _inner.GetOpenIdConfiguration();
        }

        public virtual Task<FlowServerResponse<SharedServerInfo>> GetServerInfo()
        {
            return _inner.GetServerInfo();
        }

        public virtual Task<FlowServerResponse<SharedSession>> LogIn(string userName, string deviceId,
            string deviceName,
            SharedClientType operatingSystem,
            SharedFlowCredential flowCredential, bool slimLogin)
        {
            // Every argument, including slimLogin, is forwarded in its original order.
            return _inner.LogIn(userName, deviceId, deviceName, operatingSystem, flowCredential, slimLogin);
        }

        public virtual Task<FlowServerResponse<SharedSession>> LogInPreAuthenticated(
            string userName, string deviceId,
            SharedClientType operatingSystem,
            string commonSecret)
        {
            return _inner.LogInPreAuthenticated(userName, deviceId, operatingSystem, commonSecret);
        }

        public virtual Task<FlowServerResponse<SharedSession>> LogInWithOpenid(string idToken, string deviceId,
            string deviceName,
            SharedClientType operatingSystem)
        {
            return _inner.LogInWithOpenid(idToken, deviceId, deviceName, operatingSystem);
        }

        /// <summary>
        /// Virtual, like the other members: subclasses may intercept this call, otherwise it
        /// goes to the inner server.
        /// </summary>
        public virtual Task<FlowServerResponse<SharedSession>> LogInWithOpenidWithExternalCredentials(string deviceId,
            string deviceName,
            SharedClientType operatingSystem, SharedOpenIdFlowCredential openIdFlowCredential)
        {
            return _inner.LogInWithOpenidWithExternalCredentials(deviceId, deviceName, operatingSystem,
                openIdFlowCredential);
        }

        public virtual Task<FlowServerResponse<string>> LogOut(Guid sessionKey, Guid sittingKey)
        {
            return _inner.LogOut(sessionKey, sittingKey);
        }

        public virtual Task<FlowServerResponse<SharedSession>> RestoreSession(Guid sittingKey)
        {
            return _inner.RestoreSession(sittingKey);
        }

        public virtual Task<FlowServerResponse<bool?>> TakeSession(Guid sessionKey, Guid sittingKey)
        {
            return _inner.TakeSession(sessionKey, sittingKey);
        }


        /// <summary>
        /// Unlike the other members, this one returns a response that carries no payload, so an
        /// override has only the outcome to change.
        /// </summary>
        public virtual Task<FlowServerVoidResponse> ValidateSitting(Guid sittingKey)
        {
            return _inner.ValidateSitting(sittingKey);
        }
    }
}
