/*
 * On reload, local changes are kept, replaced by incoming ones or discarded; KeepMyChanges is the
 * zero default.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    public enum ReloadMergeStrategy
    {
        [FriendlyName("Keep my local changes")]
        KeepMyChanges,
        [FriendlyName("Take their changes")]
        KeepTheirChanges,
        [FriendlyName("Discard my local changes")]
        DiscardChanges
    }
}
