/*
 * Outcomes of starting an edit, including one still in progress.
 */
namespace ElbeRix.Flow.Designer.Dockables
{
    public enum StartEditResult
    {

        Failure,
        Unexpected,
        Success,
        InProgress

    }
}
