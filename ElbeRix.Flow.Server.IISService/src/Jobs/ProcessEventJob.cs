/*
 * Recurring job that calls the event processor service's ProcessEvent on a fixed repeating
 * schedule built from RepeatingTimeConfig with arguments 0, 0 and 30. Like the other jobs, it has
 * a resolver-based constructor and one that takes its dependencies as arguments.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Quartz;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
  public class ProcessEventJob : BaseJob, IRecurringJob
  {
    private readonly IEventProcessorService _eventProcessorService;
    private const string JOB_ID = "ProcessEvents";

    /// <summary>
    /// Static, so every instance shares this one schedule object, created when the type is first
    /// used.
    /// </summary>
    private static RepeatingTimeConfig _scheduledTimeConfig =
      new RepeatingTimeConfig( 0, 0, 30 );

    public ProcessEventJob()
      : base( NcILogger.Logger )
    {
      _eventProcessorService = NcDependencyResolver.Instance.Resolve<IEventProcessorService>();
    }

    public ProcessEventJob( IEventProcessorService eventProcessorService, ILogger logger )
      : base( logger )
    {
      _eventProcessorService = eventProcessorService;
    }

    public void DoJob()
    {
      _eventProcessorService.ProcessEvent();
    }

    public override string GetJobId()
    {
      return JOB_ID;
    }

    public IJobDetail GetJobDetailQuartz()
    {
      return base.GetJobDetailQuartz( GetType(), JOB_ID );
    }

    public override string GetCronExpression()
    {
      return _scheduledTimeConfig.GetCronExpression();
    }
  }
}
