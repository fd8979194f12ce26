/*
 * Grid row heights; Medium comes first, so it is the zero default.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    public enum GridRowHeight
    {
        [FriendlyName("Medium (default)")]
        Medium,
        Small,
        Large
    }
}
