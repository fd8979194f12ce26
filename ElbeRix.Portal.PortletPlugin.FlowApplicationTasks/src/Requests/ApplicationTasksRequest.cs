/*
 * Routes POST /plugins/applicationTasks. The service copies its filters and flags directly into
 * the monitoring request, alongside the paging, sorting and grouping settings.
 */
namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Requests
{

    [NServiceKit.ServiceHost.Route("/plugins/applicationTasks", "POST")]
    public class ApplicationTasksRequest : ApplicationTasksRequestBase
    {
        public string CalculatedProcessIdentityFilter { get; set; }

        public string AssigneeIdentityFilter { get; set; }

        public bool IncludeFinished { get; set; }

        public bool IncludeArchived { get; set; }
    }
}
