/*
 * Request body for POST /plugins/kanban, adding nothing to the paginable data source execution
 * fields.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Requests
{
    [Route("/plugins/kanban", "POST")]
    public class KanbanRequest : PaginableDataSourceExecutionDto
    {
        public KanbanRequest()
        {
        }
    }
}
