/*
 * Recurring job that calls the upgrade companion service's PushToServer. When the push does not
 * return true, it adds a daily retry trigger. It replaces BaseJob's Execute instead of using DoJob
 * and swallows every exception, so Quartz never sees this job fail. The default schedule comes
 * from UpgradeCompanionJobPolicy, which picks a random hour and minute once per process; every
 * later call in that process reuses the same time.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Engine.Scripting.Runtime.Util;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using ElbeRix.Framework.Serialization;
using Quartz;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
  public class UpgradeCompanionJob : BaseJob, IRecurringJob
  {
    private const string JobId = "UpgradeCompanionJob";
    private const string RetryKey = "UpgradeCompanionJobRetry";
    private readonly IUpgradeCompanionService _upgradeService;
    private readonly IConfigurationManager _configurationManager;

    public UpgradeCompanionJob()
      : base( NcILogger.Logger )
    {
      _upgradeService = NcDependencyResolver.Instance.Resolve<IUpgradeCompanionService>();
      _configurationManager = NcDependencyResolver.Instance.Resolve<IConfigurationManager>();
    }

    public UpgradeCompanionJob( IUpgradeCompanionService upgradeCompanionUpgradeService, IConfigurationManager configurationManager, ILogger logger )
      : base( logger )
    {
      _upgradeService = upgradeCompanionUpgradeService;
      _configurationManager = configurationManager;
    }

    public override string GetCronExpression()
    {
      var config = _configurationManager.GetStringSetting( "UpgradeCompanionJobSchedule" );
      // A configured UpgradeCompanionJobSchedule is used only when it is not blank and Quartz's
      // CronExpression accepts it as valid. For example, an empty or malformed setting falls back
      // to the policy's monthly default.
      return !string.IsNullOrWhiteSpace( config ) && CronExpression.IsValidExpression( config ) ? config : UpgradeCompanionJobPolicy.GetDefaultSchedule();
    }

    protected override void Execute( IJobExecutionContext context, IRecurringJob recurringJob, string jobId )
    {
      try
      {
        Logger.LogInformation( $"{jobId} \t START" );

        // Executed like this because I don't want the trigger to be changed forever if it trigger a not recoverable error.
        var result = false;
        try
        {
          // An exception from PushToServer is dropped and leaves result false, so it is treated
          // like a failed push and can lead to a retry.
          result = Task.Run( () => _upgradeService.PushToServer() ).GetAwaiter().GetResult();
        }
        catch
        {
          // ignored
        }

        Logger.LogInformation( $"{jobId} \t END" );

        // On success the retry trigger is removed. On failure a retry is added only when the
        // current run was not started by the retry trigger itself, so a failing retry run never
        // schedules another retry.
        if( result )
          UnScheduleRetries( context );
        else if( context.Trigger.Key.Name != RetryKey )
          ScheduleRetry( context );
      }
      catch
      {
        // Silence me!
      }
    }

    private void UnScheduleRetries( IJobExecutionContext context )
    {
      // Uses the same key that ScheduleRetry creates: RetryKey in the group of the trigger now
      // firing.
      var retryKey = new TriggerKey( RetryKey, context.Trigger.Key.Group );
      context.Scheduler.UnscheduleJob( retryKey );
    }

    private void ScheduleRetry( IJobExecutionContext context )
    {
      // The retry trigger first fires one day from now and then repeats daily 4 more times, which
      // gives up to 5 retry runs. A later success removes it.
      var retry = TriggerBuilder.Create()
        .ForJob( GetJobDetailQuartz() )
        .WithIdentity( RetryKey, context.Trigger.Key.Group )
        .WithSimpleSchedule( x =>
        {
          x.WithInterval( TimeSpan.FromDays( 1 ) )
            .WithRepeatCount( 4 );
        } )
        .StartAt( DateTimeOffset.Now.AddDays( 1 ) )
        .Build();
      context.Scheduler.ScheduleJob( retry );
    }

    /// <summary>
    /// Left empty because the overridden Execute never calls DoJob.
    /// </summary>
    public void DoJob()
    {
      // Taking advantage of base implementation.
    }

    public IJobDetail GetJobDetailQuartz()
    {
      // base.GetType() still returns the runtime type, so the job detail is built for
      // UpgradeCompanionJob under the name JobId.
      return base.GetJobDetailQuartz( base.GetType(), JobId );
    }

    public override string GetJobId()
    {
      return JobId;
    }
  }

  /// <summary>
  /// Holds the random default time for the monthly schedule in a single static instance.
  /// </summary>
  public class UpgradeCompanionJobPolicy
  {
    private static readonly UpgradeCompanionJobPolicy Instance = new UpgradeCompanionJobPolicy();

    private readonly int _scheduledMinute;
    private readonly int _scheduledHour;

    private UpgradeCompanionJobPolicy()
    {
      // Runs once, when Instance is first created, so the chosen minute and hour stay fixed for
      // the rest of the process.
      var random = new ThreadSafeRandom();
      _scheduledMinute = random.NextInt( 0, 59 );
      _scheduledHour = random.NextInt( 0, 5 );
    }

    private int GetDefaultHourTime()
    {
      return _scheduledHour;
    }

    private int GetDefaultMinuteTime()
    {
      return _scheduledMinute;
    }

    public static string GetDefaultSchedule()
    {
      // Passes the hour first and then the minute; for example, hour 3 and minute 17 give
      // MonthlyTimeConfig's monthly cron for 03:17.
      return new MonthlyTimeConfig( Instance.GetDefaultHourTime(), Instance.GetDefaultMinuteTime() ).GetCronExpression();
    }
  }

}
