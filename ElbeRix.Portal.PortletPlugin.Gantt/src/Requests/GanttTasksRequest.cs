/*
 * POST body for /plugins/ganttTasks; its paging and datasource fields come from the base class.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Requests
{
    [Route("/plugins/ganttTasks", "POST")]
    public class GanttTasksRequest : PaginableDataSourceExecutionDto
    {
    }
}
