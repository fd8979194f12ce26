namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// The state of an action, mapped from the print scheduler task status; Cancelled is the
    /// client's own state for a cancelled run.
    /// </summary>
    public enum ActionStatus
    {
        Created,
        Submitted,
        Started,
        Success,
        Failure,
        Timeout,
        Cancelled
    }

    /// <summary>
    /// Whether an exported image may replace an existing file. The values match the service's
    /// OverwriteOptions; there is no zero member.
    /// </summary>
    public enum OverwriteOptions
    {
        DoNotOverwrite = 1,
        Overwrite = 2
    }
}
