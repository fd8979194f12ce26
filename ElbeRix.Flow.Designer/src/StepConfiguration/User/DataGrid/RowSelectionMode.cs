/*
 * Data grid row selection modes, each labelled through FriendlyName. NoSelection comes first, so
 * it is the zero and default value.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    public enum RowSelectionMode
    {
        [FriendlyName("No selection")]
        NoSelection,
        [FriendlyName("Single selection")]
        SingleSelection,
        [FriendlyName("Multi selection")]
        MultiSelection,
        [FriendlyName("Single auto accept selection")]
        SingleSelectionComplete
    }
}
