/*
 * Carries the old and latest version identifiers when a dependency is relinked.
 */
using System;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    class VersionReplacementEventArgs : EventArgs
    {
        public Guid OldVersionIdentifier { get; set; }

        public Guid NewVersionIdentifier { get; set; }
    }
}
