/*
 * POST body for /plugins/map, carrying only the inherited paginated data-source execution fields.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.Map.Requests
{
    [Route("/plugins/map", "POST")]
    public class MapRequest : PaginableDataSourceExecutionDto
    {
    }
}
