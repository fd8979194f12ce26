/*
 * Turns each upcoming schedule configuration from the workflow scheduler service into a
 * WorkflowSchedulerJob already set up by Init. All the jobs share the factory's service and
 * logger.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.SharedServices;
using Quartz;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
  public class WorkflowSchedulerJobFactory
  {
    private readonly IWorkflowSchedulerService _workflowSchedulerService;

    private readonly ILogger _logger;

    public WorkflowSchedulerJobFactory( IWorkflowSchedulerService workflowSchedulerService, ILogger logger )
    {
      _workflowSchedulerService = workflowSchedulerService;
      _logger = logger;
    }

    public IEnumerable<WorkflowSchedulerJob> GetScheduledJobs()
    {
      // The service is called right away, but the jobs are created only as the result is
      // enumerated, and new instances are made on each enumeration.
      return _workflowSchedulerService
        .GetUpcomingScheduledConfigurations()
        .Select( sc => new WorkflowSchedulerJob( _workflowSchedulerService, _logger ).Init( sc ) );
    }
  }
}
