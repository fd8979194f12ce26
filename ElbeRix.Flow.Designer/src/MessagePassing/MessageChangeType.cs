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
        // Other names the callers use for the same three kinds of change: an object (or a form)
        // appears, changes, or goes away.
        Created = Create,
        New = Create,
        Add = Create,
        Open = Create,
        Opening = Create,
        Subscribe = Create,
        Update = Change,
        AddOrUpdate = Change,
        ChangeOrCreation = Change,
        Close = Delete,
        Closed = Delete,
        Unsubscribe = Delete,
    }
}
