/*
 * Names the task data source columns for id, description, title, start, end and status; the empty
 * constructor leaves every name null until configured.
 */
namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration
{
    public class TasksDatasource
    {
        public string TaskIdColumnName { get; set; }
        public string TaskDecriptionColumnName { get; set; }
        public string TaskTitleColumnName { get; set; }
        public string TaskStartColumnName { get; set; }
        public string TaskEndColumnName { get; set; }
        public string StatusColumnName { get; set; }
        public TasksDatasource()
        {
        }
    }
}
