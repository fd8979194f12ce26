/*
 * POST request body for /plugins/application, carrying only the fields of the base request.
 */
using NServiceKit.ServiceHost;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Requests
{
    [Route("/plugins/application", "POST")]
    
    public class ApplicationRequest: ApplicationRequestBase
    {
    }
}
