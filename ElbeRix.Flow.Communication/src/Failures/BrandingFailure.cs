/*
 * Builds failures for theme operations that cannot be carried out. All four go through Create, so
 * each is a user error with no detail text, and Message shows the reason name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>Failures of the branding administration.</summary>
    public static class BrandingFailure
    {
        /// <summary>
        /// Changing this helper changes all four factories at once.
        /// </summary>
        private static FlowServerFailure Create(FlowServerFailureReason reason) =>
            new FlowServerFailure { Reason = reason, IsUserError = true };

        public static FlowServerFailure UnableToActivateTheme() => Create(FlowServerFailureReason.UnableToActivateTheme);
        public static FlowServerFailure UnableToChangeDefaultTheme() => Create(FlowServerFailureReason.UnableToChangeDefaultTheme);
        public static FlowServerFailure UnableToDeleteActiveTheme() => Create(FlowServerFailureReason.UnableToDeleteActiveTheme);
        public static FlowServerFailure UnableToDeleteDefaultTheme() => Create(FlowServerFailureReason.UnableToDeleteDefaultTheme);
    }
}
