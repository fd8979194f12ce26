/*
 * POST body for /plugins/ganttResources; its paging and datasource fields all come from the base
 * class.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Requests
{
    [Route("/plugins/ganttResources", "POST")]
    public class GanttResourcesRequest : PaginableDataSourceExecutionDto
    {
    }
}
