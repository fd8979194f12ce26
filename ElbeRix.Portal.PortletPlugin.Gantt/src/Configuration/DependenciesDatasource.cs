namespace ElbeRix.Portal.PortletPlugin.Gantt.Configuration
{
    /// <summary>
    /// This datasource stores entities that ties one task with another
    /// </summary>
    public class DependenciesDatasource
    {
        /// <summary>
        /// Represents column in datasource that contains unique id for dependencies. Note that duplicate dependency identifieres are not supported.
        /// </summary>
        public string DependencyIdColumnName { get; set; }
        /// <summary>
        /// Represents column that stores primary key of the task that makes the task depending on.
        /// </summary>
        public string PredecessorIdColumnName { get; set; }
        /// <summary>
        /// Represents column that stores primary key of the task that depends on.
        /// </summary>
        public string SuccessorIdColumnName { get; set; }
        /// <summary>
        /// Indicates dependency type.
        /// </summary>
        public string TypeColumnName { get; set; }     
    }
}
