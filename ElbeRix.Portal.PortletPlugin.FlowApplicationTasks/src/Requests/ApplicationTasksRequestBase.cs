/*
 * Inherits paging, sort and group settings. StringFieldsFilter is forwarded to the monitoring
 * query.
 */
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Requests
{
    public class ApplicationTasksRequestBase : PaginableDataSourceExecutionDto
    {
        public string ApplicationIdentifier { get; set; }
        public string StringFieldsFilter { get; set; }
    }
}
