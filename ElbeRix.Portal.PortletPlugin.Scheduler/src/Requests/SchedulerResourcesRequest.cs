/*
 * Declares the POST route for resource rows, carrying only the inherited paginable data-source
 * execution fields.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.Requests
{
	[Route("/plugins/schedulerResources", "POST")]
	public class SchedulerResourcesRequest : PaginableDataSourceExecutionDto
	{
	}
}
