/*
 * Builds failures for general server outcomes through one private Create helper that sets the
 * reason, the detail text and the user-error flag. Most factories leave the flag false, but the
 * license, concurrent-edit, unpublished workflow and application package ones set it, and
 * ServerCrush lets the caller choose. Strings passed in land in DetailText, so Message and
 * ToString show them, and ConnectorFailure alone also fills Arguments.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>Failures of general server calls.</summary>
    public static class ServerFailure
    {
        /// <summary>
        /// The defaults give no detail text and no user error, which is what the parameterless
        /// factories produce. With null detail text, Message falls back to the reason name.
        /// </summary>
        private static FlowServerFailure Create(FlowServerFailureReason reason, string detailText = null, bool isUserError = false) =>
            new FlowServerFailure { Reason = reason, DetailText = detailText, IsUserError = isUserError };

        /// <summary>
        /// This is the only factory here where the caller decides the user-error flag, and it
        /// defaults to false.
        /// </summary>
        public static FlowServerFailure ServerCrush(string detailText, bool isUserError = false) => Create(FlowServerFailureReason.ServerCrush, detailText, isUserError);
        public static FlowServerFailure ServerUnavailable(string detailText) => Create(FlowServerFailureReason.ServerUnavailable, detailText);
        /// <summary>
        /// Gives the same reason and detail text as AuthenticationFailure.AccessDenied, and is
        /// likewise not a user error.
        /// </summary>
        public static FlowServerFailure AccessDenied(string login) => Create(FlowServerFailureReason.AccessDenied, login);
        public static FlowServerFailure AccessDeniedDueToNetworkRestrictions(string login) => Create(FlowServerFailureReason.AccessDeniedDueToNetworkRestrictions, login);
        public static FlowServerFailure ConcurrentSessionLimitReached() => Create(FlowServerFailureReason.ConcurrentSessionLimitReached);
        public static FlowServerFailure InvalidSittingFailure() => Create(FlowServerFailureReason.InvalidSitting);
        public static FlowServerFailure InactiveSittingFailure() => Create(FlowServerFailureReason.InactiveSitting);
        public static FlowServerFailure InvalidAuthenticatorToken() => Create(FlowServerFailureReason.InvalidAuthenticatorToken);
        public static FlowServerFailure InvalidServerLicense(string detailText) => Create(FlowServerFailureReason.InvalidServerLicense, detailText, true);
        public static FlowServerFailure FileNotFoundFailure(string detailText) => Create(FlowServerFailureReason.FileNotFound, detailText);
        public static FlowServerFailure ProcessNotFoundFailure(string detailText) => Create(FlowServerFailureReason.ProcessNotFound, detailText);
        public static FlowServerFailure ConnectorFailure(string connectorInfo, string messages)
        {
            // The messages become DetailText. The connector info is appended to the Arguments list
            // that FlowServerFailure creates on construction, so it is the first entry.
            var failure = Create(FlowServerFailureReason.ConnectorFailure, messages);
            failure.Arguments.Add(connectorInfo);
            return failure;
        }
        public static FlowServerFailure ConnectorExternalAuthenticationFailure(string detailText) => Create(FlowServerFailureReason.ConnectorExternalAuthenticationFailure, detailText);
        public static FlowServerFailure ExternalExchangeFailure(string detailText) => Create(FlowServerFailureReason.ExternalExchangeFailure, detailText);
        public static FlowServerFailure ExecutionAlreadyFinished() => Create(FlowServerFailureReason.ExecutionAlreadyFinished);
        public static FlowServerFailure ExecutionAlreadyPickedUp() => Create(FlowServerFailureReason.ExecutionAlreadyPickedUp);
        public static FlowServerFailure NotReadyToJoin() => Create(FlowServerFailureReason.NotReadyToJoin);
        /// <summary>
        /// These factories pass null only to reach the isUserError argument, which marks each of
        /// them as a user error.
        /// </summary>
        public static FlowServerFailure UnableToSaveDataModifiedBySomeoneElse() => Create(FlowServerFailureReason.UnableToSaveDataModifiedBySomeoneElse, null, true);
        public static FlowServerFailure UnpublishedWorkflows() => Create(FlowServerFailureReason.UnpublishedWorkflows, null, true);
        public static FlowServerFailure ApplicationPackageAlreadyDeleted() => Create(FlowServerFailureReason.ApplicationPackageAlreadyDeleted, null, true);
        public static FlowServerFailure ApplicationPackageDoesNotExist() => Create(FlowServerFailureReason.ApplicationPackageDoesNotExist, null, true);
        public static FlowServerFailure ApplicationPackageFolderAlreadyDeleted() => Create(FlowServerFailureReason.ApplicationPackageFolderAlreadyDeleted, null, true);
        public static FlowServerFailure NoApplicationPackagesExist() => Create(FlowServerFailureReason.NoApplicationPackagesExist, null, true);
    }
}
