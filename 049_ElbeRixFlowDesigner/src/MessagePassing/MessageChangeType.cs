namespace ElbeRix.Flow.Designer.MessagePassing
{
    /// <summary>
    /// Kind of change a message reports to its listeners.
    /// </summary>
    public enum MessageChangeType
    {
        Create,
        Change,
        Delete,
    }
}
