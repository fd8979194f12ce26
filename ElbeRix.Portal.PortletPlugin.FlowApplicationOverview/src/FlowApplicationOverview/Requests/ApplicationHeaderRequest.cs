/*
 * POST request body for /plugins/applicationHeader, carrying the base request's fields only.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Requests
{
    [Route("/plugins/applicationHeader", "POST")]

    public class ApplicationHeaderRequest:ApplicationRequestBase
    {
    }
}
