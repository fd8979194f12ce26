/*
 * Recurring job that runs the clean-up service once a day, at an hour read from configuration. The
 * parameterless constructor resolves its services and logger from the global resolver; the other
 * constructor takes them as arguments. Any exception from the clean-up reaches BaseJob's Execute,
 * which logs it and rethrows it.
 */
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Quartz;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
  public class CleanUpJob : BaseJob, IRecurringJob
  {
    private readonly ICleanUpService cleanUpService;
    private readonly IConfigurationManager configurationManager;
    private const string JobId = "CleanUpJob";

    public CleanUpJob()
      : base( NcILogger.Logger )
    {
      cleanUpService = NcDependencyResolver.Instance.Resolve<ICleanUpService>();
      configurationManager = NcDependencyResolver.Instance.Resolve<IConfigurationManager>();
    }

    public CleanUpJob( ICleanUpService cleanUpService, IConfigurationManager configurationManager, ILogger logger )
      : base( logger )
    {
      this.cleanUpService = cleanUpService;
      this.configurationManager = configurationManager;
    }

    public void DoJob()
    {
      // Runs the clean-up on the thread pool and blocks until it ends, so BaseJob logs END only
      // after the work is done and still sees any exception.
      Task.Run( () => cleanUpService.CleanUp() ).GetAwaiter().GetResult();
    }

    public override string GetJobId()
    {
      return JobId;
    }

    public IJobDetail GetJobDetailQuartz()
    {
      return base.GetJobDetailQuartz( GetType(), JobId );
    }

    public override string GetCronExpression()
    {
      // The hour comes from CleanUp_ScheduleHour and is 23 when the setting is unset; the second
      // argument is fixed at 0, so the default gives one run a day at hour 23.
      return new DailyTimeConfig( configurationManager.GetIntSetting( "CleanUp_ScheduleHour", 23 ), 0 ).GetCronExpression();
    }
  }
}
