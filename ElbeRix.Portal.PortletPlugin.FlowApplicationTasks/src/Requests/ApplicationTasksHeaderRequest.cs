/*
 * Routes POST /plugins/applicationTasksHeader, and the service answers it with the fixed header
 * list.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Requests
{
    [NServiceKit.ServiceHost.Route("/plugins/applicationTasksHeader", "POST")]
    public class ApplicationTasksHeaderRequest : ApplicationTasksRequestBase
    {
    }
}
