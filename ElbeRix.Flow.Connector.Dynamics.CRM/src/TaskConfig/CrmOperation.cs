namespace ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig
{
    /// <summary>
    /// The CRM operation of a task; Query and SingleRecordQuery run FetchXML, PickList reads an
    /// attribute's options from the metadata service.
    /// </summary>
    public enum CrmOperation
    {
        NotSet,
        Query,
        SingleRecordQuery,
        PickList,
        Create,
        Update,
        Delete
    }
}
