/*
 * Builds failures for log-in and credential checks, each with its own reason. A login or domain
 * passed in becomes DetailText, so Message shows it instead of the reason name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>Failures of log-in and credential checks.</summary>
    public static class AuthenticationFailure
    {
        /// <summary>
        /// This is the only failure here that is not flagged as a user error.
        /// </summary>
        public static FlowServerFailure AccessDenied(string login) =>
            new FlowServerFailure { Reason = FlowServerFailureReason.AccessDenied, DetailText = login };
        public static FlowServerFailure InvalidUserNameOrPassword() =>
            new FlowServerFailure { Reason = FlowServerFailureReason.BadCredentials, IsUserError = true };
        public static FlowServerFailure InvalidExternalCredentials(string domain) =>
            new FlowServerFailure { Reason = FlowServerFailureReason.InvalidExternalCredentials, DetailText = domain, IsUserError = true };
        public static FlowServerFailure NotActive() =>
            new FlowServerFailure { Reason = FlowServerFailureReason.NotActive, IsUserError = true };
    }
}
