namespace ElbeRix.Portal.PortletPlugin.Gantt.Configuration
{
    /// <summary>
    /// This datasourece stores information about resources that are assigned to gantt tasks.
    /// </summary>
    public class ResourcesDatasource
    {
        /// <summary>
        /// Column holding the resource's id, which assignments refer to.
        /// </summary>
        public string ResourceIdColumnName { get; set; }
        /// <summary>
        /// Column holding the caption shown for the resource.
        /// </summary>
        public string ResourceTitleColumnName { get; set; }
    }
}
