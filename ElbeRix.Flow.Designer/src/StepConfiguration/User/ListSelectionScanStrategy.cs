/*
 * What a list scan searches: row text, or specific columns only.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    public enum ListSelectionScanStrategy
    {
        [FriendlyName("Row Text")]
        SearchRowText,
        [FriendlyName("Specific Columns")]
        SearchSpecificColumns
    }
}
