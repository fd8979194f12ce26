namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    /// <summary>
    /// The kind of a field, one value for each FieldType.
    /// </summary>
    public enum SPFieldType
    {
        Invalid, Integer, Text, Note, DateTime, Counter, Choice, Lookup, Boolean, Number, Currency, URL, Computed, Threading, Guid, MultiChoice, GridChoice,
        Calculated, File, Attachments, User, Recurrence, CrossProjectLink, ModStat, Error, ContentTypeId, PageSeparator, ThreadIndex, WorkflowStatus, AllDayEvent,
        WorkflowEventType, Geolocation, OutcomeChoice, MaxItems
    }
}
