/*
 * On reload, local changes are kept or discarded; keeping is the zero default.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    public enum ReloadStrategy
    {
        [FriendlyName("Keep my local changes")]
        KeepChanges,
        [FriendlyName("Discard my local changes")]
        DiscardChanges
    }
}
