namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    /// <summary>
    /// The base type of a list or list template; None stands for BaseType.Invalid.
    /// </summary>
    public enum SPBaseType
    {
        None,
        GenericList,
        DocumentLibrary,
        Unused,
        DiscussionBoard,
        Survey,
        Issue
    }
}
