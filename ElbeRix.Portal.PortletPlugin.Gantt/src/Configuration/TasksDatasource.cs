namespace ElbeRix.Portal.PortletPlugin.Gantt.Configuration
{
    /// <summary>
    /// This datasource is responsible for displaying tasks data. Every task contains information about start and its end.
    /// </summary>
    public class TasksDatasource
    {
        /// <summary>
        /// Represents column in datasource that contains unique id for tasks. Note that duplicate task identifieres are not supported.
        /// </summary>
        public string TaskIdColumnName { get; set; }
        /// <summary>
        /// Represents column in datasource that contains digital value that determines task order in the flat tasks grid, that is expanded with time ranges.
        /// </summary>
        public string TaskOrderIdColumnName { get; set; }
        /// <summary>
        /// Represents column in datasource that contains parent task primary key.
        /// </summary>
        public string TaskParentIdColumnName { get; set; }
        /// <summary>
        /// Represents column in datasource that contains task full caption to be displayed in grid.
        /// </summary>
        public string TaskTitleColumnName { get; set; }
        /// <summary>
        /// Represents column in datasource that stores datetime  task start. 
        /// </summary>
        public string TaskStartColumnName { get; set; }
        /// <summary>
        /// Represents column in datasource that stores datetime task end.
        /// </summary>
        public string TaskEndColumnName { get; set; }
        /// <summary>
        /// Represents column in datasource that contains digital value in percents as a progress indicator for gantt task.
        /// </summary>
        public string TaskPercentCompleteColumnName { get; set; }
        /// <summary>
        /// Represents column in datasource that boolean flag indicator. When true, the gantt task represents a group of tasks.
        /// </summary>
        public string TaskSumaryColumnName { get; set; }
    }
}
