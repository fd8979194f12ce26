using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.Failures;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// The texts the user sees for server failures. A failure with a detail text the server meant for the user
    /// (IsUserError) shows that text; otherwise the reason's text, followed by the detail.
    /// </summary>
    public class ServerFailureTranslations
    {
        private static readonly Dictionary<FlowServerFailureReason, string> Texts = new Dictionary<FlowServerFailureReason, string>
        {
            [FlowServerFailureReason.ServerCrush] = "The server could not complete the request.",
            [FlowServerFailureReason.ServerUnavailable] = "The server is not available at the moment.",
            [FlowServerFailureReason.AccessDenied] = "Access denied.",
            [FlowServerFailureReason.AccessDeniedDueToNetworkRestrictions] = "Access denied: Flow Studio may only be used inside the local network.",
            [FlowServerFailureReason.ConcurrentSessionLimitReached] = "The number of concurrent sessions has been reached.",
            [FlowServerFailureReason.InvalidSitting] = "The session is no longer valid. You must sign in again.",
            [FlowServerFailureReason.InactiveSitting] = "Someone has logged in using the same account on a different device.",
            [FlowServerFailureReason.InvalidAuthenticatorToken] = "The authenticator token is not valid.",
            [FlowServerFailureReason.InvalidServerLicense] = "The server licence is not valid.",
            [FlowServerFailureReason.BadCredentials] = "Invalid user name or password.",
            [FlowServerFailureReason.BadCredentialsDoNotShow] = "Invalid user name or password.",
            [FlowServerFailureReason.InvalidExternalCredentials] = "Invalid external credentials.",
            [FlowServerFailureReason.NotActive] = "The user account is not active.",
            [FlowServerFailureReason.AccountLockedOut] = "The user account is locked out.",
            [FlowServerFailureReason.DevicePending] = "The device is waiting for approval.",
            [FlowServerFailureReason.DeviceBlocked] = "The device is blocked.",
            [FlowServerFailureReason.Timeout] = "The request timed out.",
            [FlowServerFailureReason.ObjectNotFound] = "The object was not found.",
            [FlowServerFailureReason.FolderIsLocked] = "The folder is locked.",
            [FlowServerFailureReason.UnableToSaveDataModifiedBySomeoneElse] = "The data was modified by someone else.",
            [FlowServerFailureReason.UnpublishedWorkflows] = "There are unpublished workflows.",
        };

        public ServerFailureTranslations(string languageCode)
        {
            LanguageCode = languageCode;
        }

        public string LanguageCode { get; }

        public string Translate(FlowServerFailure failure)
        {
            if (failure == null)
            {
                return Texts[FlowServerFailureReason.ServerCrush];
            }

            if (failure.IsUserError && !string.IsNullOrEmpty(failure.DetailText))
            {
                return failure.DetailText;
            }

            var text = Texts.TryGetValue(failure.Reason, out var known) ? known : failure.Reason.ToString();
            return string.IsNullOrEmpty(failure.DetailText) ? text : text + Environment.NewLine + failure.DetailText;
        }

        public FlowClientUserMessageException ToException(FlowServerFailure failure) => new FlowClientUserMessageException(failure, Translate(failure));
    }
}
