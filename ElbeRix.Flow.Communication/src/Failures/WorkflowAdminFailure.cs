/*
 * Builds failures for server object version handling. They cover a missing or unusable version
 * source, a version that is already taken or belongs to another user, committed versions that
 * cannot change, and bad process id settings or a wrong package key. All go through Create, so
 * every one is a user error.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>Failures of server object and version administration.</summary>
    public static class WorkflowAdminFailure
    {
        /// <summary>
        /// Unlike the helper in ServerFailure, this one fixes the user-error flag to true, and it
        /// cannot be passed in.
        /// </summary>
        private static FlowServerFailure Create(FlowServerFailureReason reason, string detailText = null) =>
            new FlowServerFailure { Reason = reason, DetailText = detailText, IsUserError = true };

        public static FlowServerFailure EmptyVersionSource() => Create(FlowServerFailureReason.EmptyVersionSource);
        public static FlowServerFailure UnableToFindVersionSource() => Create(FlowServerFailureReason.UnableToFindVersionSource);
        public static FlowServerFailure InvalidStateForVersionSource() => Create(FlowServerFailureReason.InvalidStateForVersionSource);
        /// <summary>
        /// The login becomes DetailText, so Message shows it rather than the reason name, and
        /// UnableToWorkWithOtherUserVersion does the same.
        /// </summary>
        public static FlowServerFailure NotCommittedVersionAlreadyExist(string login) => Create(FlowServerFailureReason.NotCommittedVersionAlreadyExist, login);
        public static FlowServerFailure UnableToModifyCommittedVersion() => Create(FlowServerFailureReason.UnableToModifyCommittedVersion);
        public static FlowServerFailure UnableToWorkWithOtherUserVersion(string login) => Create(FlowServerFailureReason.UnableToWorkWithOtherUserVersion, login);
        public static FlowServerFailure UnableToWorkWithTakenVersion() => Create(FlowServerFailureReason.UnableToWorkWithTakenVersion);
        public static FlowServerFailure InvalidProcessIdSettings() => Create(FlowServerFailureReason.InvalidProcessIdSettings);
        public static FlowServerFailure InvalidProcessIdTemplate() => Create(FlowServerFailureReason.InvalidProcessIdTemplate);
        public static FlowServerFailure WrongApplicationPackageKey() => Create(FlowServerFailureReason.WrongApplicationPackageKey);
    }
}
