namespace ElbeRix.Portal.PortletPlugin.Scheduler.Configuration
{
    /// <summary>
    /// Holds the column-name settings for task data: id, title, start and end, each null until
    /// assigned.
    /// </summary>
    public class TasksDatasource
    {
        public string TaskIdColumnName { get; set; }
        public string TaskTitleColumnName { get; set; }
        public string TaskStartColumnName { get; set; }
        public string TaskEndColumnName { get; set; }
    }
}
