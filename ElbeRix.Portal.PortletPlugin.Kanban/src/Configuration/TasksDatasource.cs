/*
 * Four string settings for the board's task data source, carried in the configuration JSON without
 * checks.
 */
namespace ElbeRix.Portal.PortletPlugin.Kanban.Configuration
{
    public class TasksDatasource
    {
        public string TaskIdColumnName { get; set; }

        public string TaskStatusColumnName { get; set; }

        public string TaskOrderIdColumnName { get; set; }

        public string TaskOrderSortDirection { get; set; }
    }
}
