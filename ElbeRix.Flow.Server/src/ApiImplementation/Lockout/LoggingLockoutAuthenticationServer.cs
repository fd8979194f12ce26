/*
 * Wraps another authentication server and logs an account-locked user event for the user name
 * whenever the inner login fails with AccountLockedOut. The response itself is returned unchanged.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.SharedServices;

namespace ElbeRix.Flow.Server.ApiImplementation.Lockout
{
    public class LoggingLockoutAuthenticationServer : AuthenticationServerDecorator
    {
        private readonly ISystemEventService _eventService;

        public LoggingLockoutAuthenticationServer(ISystemEventService eventService, IAuthenticationServer inner) : base(inner)
        {
            _eventService = eventService ?? throw new ArgumentNullException(nameof(eventService));
        }

        public override async Task<FlowServerResponse<SharedSession>> LogIn(string userName, 
            string deviceId, 
            string deviceName, 
            SharedClientType operatingSystem, 
            SharedFlowCredential flowCredential, 
            bool slimLogin)
        {
            var result = await base.LogIn(userName, deviceId, deviceName, operatingSystem, flowCredential, slimLogin)
                .ConfigureAwait(false);
            // Every AccountLockedOut response is logged, so repeated attempts against a locked
            // account each produce an event. Successes and other failures log nothing.
            if (result.IsFailure && result.Failure.Reason == FlowServerFailureReason.AccountLockedOut)
            {
                _eventService.LogUserActionEvent(SystemEventService.AccountLocked, userName);
            }
            return result;
        }
    }
}
