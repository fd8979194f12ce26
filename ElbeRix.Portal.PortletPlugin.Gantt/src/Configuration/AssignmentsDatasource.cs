namespace ElbeRix.Portal.PortletPlugin.Gantt.Configuration
{
    /// <summary>
    /// This datasource stores connection entities betweeb gnatt tasks and resourses.
    /// </summary>
    public class AssignmentsDatasource
    {
        /// <summary>
        /// Represents column in datasource that contains unique id for assignments. Note that duplicate assingment identifieres are not supported.
        /// </summary>
        public string AssignmentIdColumnName { get; set; }
        /// <summary>
        /// Represents column in datasource that contains unique id of resource referenced in assignment.
        /// </summary>
        public string ResourceIdColumnName { get; set; }
        /// <summary>
        /// Column holding the assignment units value.
        /// </summary>
        public string UnitsColumnName { get; set; }
        /// <summary>
        /// Represents column that stores primary key of the task that depends on.
        /// </summary>
        public string TaskIdColumnName { get; set; }
        
    }
}
