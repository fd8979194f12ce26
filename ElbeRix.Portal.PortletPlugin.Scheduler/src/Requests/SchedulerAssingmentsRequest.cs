/*
 * Declares the POST route for assignment rows, carrying only the inherited paginable data-source
 * execution fields.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.Requests
{
	[Route("/plugins/schedulerAssingments", "POST")]
	public class SchedulerAssingmentsRequest : PaginableDataSourceExecutionDto
	{
	}
}
