/*
 * Wraps another authentication server so that logins are refused while the user name is locked
 * out. Each login first lets the referee lift an expired lock. If the user is still locked, the
 * login is refused with AccountLockedOut; otherwise it is forwarded to the inner server. A success
 * clears the user's failures. A bad-credentials failure is recorded with the caller's host
 * address, and if it reaches the limit the response becomes AccountLockedOut. Other failure
 * reasons pass through uncounted.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.Util;

namespace ElbeRix.Flow.Server.ApiImplementation.Lockout
{
    public class LockoutAuthenticationServer : AuthenticationServerDecorator
    {
        private readonly ILockoutReferee _referee;

        public LockoutAuthenticationServer(IAuthenticationServer inner, ILockoutReferee referee) : base(inner)
        {
            _referee = referee ?? throw new System.ArgumentNullException(nameof(referee));
        }

        /// <summary>
        /// Only the two bad-credentials reasons count; any other failure neither adds a record nor
        /// clears the existing ones.
        /// </summary>
        private bool ShouldCountAsFailedLoginAttempt(FlowServerFailureReason reason)
        {
            return reason == FlowServerFailureReason.BadCredentials 
                || reason == FlowServerFailureReason.BadCredentialsDoNotShow;
        }

        private FlowServerResponse<SharedSession> GetAccountLockedOutResponse()
        {
            return new FlowServerResponse<SharedSession>(new FlowServerFailure { Reason = FlowServerFailureReason.AccountLockedOut });
        }

        public override async Task<FlowServerResponse<SharedSession>> LogIn(string userName, 
            string deviceId, 
            string deviceName, 
            SharedClientType operatingSystem, 
            SharedFlowCredential flowCredential, 
            bool slimLogin)
        {
            // One timestamp serves both the expiry check and the recorded failure, so both use the
            // same moment.
            UtcDateTime momentOfLogin = UtcDateTime.Now();
            _referee.ReleaseLockIfExpired(userName, momentOfLogin);

            if (_referee.IsLockedOut(userName))
            {
                return GetAccountLockedOutResponse();
            }

            // Outside an HTTP request HttpContext.Current is null, and "N/A" is recorded as the
            // requester.
            var requestor = System.Web.HttpContext.Current?.Request.UserHostAddress ?? "N/A";
            var result = await base.LogIn(userName, deviceId, deviceName, operatingSystem, flowCredential, slimLogin)
                .ConfigureAwait(false);
            if (result.IsSuccess)
            {
                _referee.RegisterSuccessfulLogin(userName);
            }
            else if (ShouldCountAsFailedLoginAttempt(result.Failure.Reason))
            {
                _referee.RegisterFailedLogin(userName, requestor, momentOfLogin);
                // Checking again right after recording means the attempt that reaches the limit
                // already returns AccountLockedOut, for example the third bad password with a
                // limit of 3.
                if (_referee.IsLockedOut(userName))
                {
                    return GetAccountLockedOutResponse();
                }
            }

            return result;
        }
    }
}
