/*
 * Routes GET /plugins/reassignTaskLogins with no parameters, returning candidate logins.
 */
namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Requests
{

    [NServiceKit.ServiceHost.Route("/plugins/reassignTaskLogins", "GET")]
    public class ReassignTaskLoginsRequest
    {
    }
}
