/*
 * Inline options for list selection: automatic, open or closed, each with a readable name.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    public enum ListSelectionInlineOption
    {
        [FriendlyName("Automatically")]
        Automatically,
        [FriendlyName("Open")]
        Open,
        [FriendlyName("Closed")]
        Closed
    }
}
