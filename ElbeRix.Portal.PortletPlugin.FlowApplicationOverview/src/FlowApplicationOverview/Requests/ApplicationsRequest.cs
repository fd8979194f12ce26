/*
 * GET request for /plugins/applications; it has no fields, so the route takes no parameters.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Requests
{
    [Route("/plugins/applications", "GET")]
    
    public class ApplicationsRequest
    {
    }
}
