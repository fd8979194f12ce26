/*
 * Names four relation data source columns (resource id, task id, units and assignment id), all
 * null until set.
 */
namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration
{
    public class RelationDatasource
    {
        public string ResourceIdColumnName { get; set; }
        public string TaskIdColumnName { get; set; }
        public string UnitsColumnName { get; set; }
        public string AssignmentIdColumnName { get; set; }
        public RelationDatasource()
        {
        }
    }
}
