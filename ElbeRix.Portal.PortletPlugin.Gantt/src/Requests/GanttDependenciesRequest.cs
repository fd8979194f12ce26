/*
 * POST body for /plugins/ganttDependencies; its paging and datasource fields all come from the
 * base class.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Requests
{
    [Route("/plugins/ganttDependencies", "POST")]
    public class GanttDependenciesRequest : PaginableDataSourceExecutionDto
    {
    }
}
