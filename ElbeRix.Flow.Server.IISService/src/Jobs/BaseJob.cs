/*
 * Base class for the recurring jobs. Quartz calls the public Execute, which runs the
 * PrepareExecution hook and then the protected Execute overload; that overload logs START, calls
 * the job's DoJob and logs END. Because the base casts itself to IRecurringJob, every subclass
 * must also implement that interface. Exceptions from DoJob are logged and rethrown as a
 * JobExecutionException.
 */
using System;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.IISService.Interfaces;
using Quartz;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
  public abstract class BaseJob
  {
    protected ILogger Logger { get; set; }

    protected BaseJob( ILogger logger )
    {
      Logger = logger;
    }

    public abstract string GetCronExpression();

    public abstract string GetJobId();

    /// <summary>
    /// Builds a trigger named jobId that starts now and then fires on the subclass's cron
    /// expression; jobs without a cron expression override this.
    /// </summary>
    public virtual ITrigger GetTriggerQuartz( string jobId )
    {
      return TriggerBuilder.Create()
        .WithIdentity( jobId )
        .StartNow()
        .WithCronSchedule( GetCronExpression() )
        .Build();
    }

    /// <summary>
    /// Empty hook that runs before each execution; an override can restore instance state from the
    /// execution context.
    /// </summary>
    protected virtual void PrepareExecution( IJobExecutionContext context )
    {
    }

    public System.Threading.Tasks.Task Execute( IJobExecutionContext context )
    {
      PrepareExecution( context );
      Execute( context, (IRecurringJob)this, GetJobId() );
      // All the work has already run synchronously inside this call, so the returned task is
      // already complete.
      return System.Threading.Tasks.Task.CompletedTask;
    }

    protected virtual void Execute( IJobExecutionContext context, IRecurringJob recurringJob, string jobId )
    {
      try
      {
        Logger.LogInformation( $"{jobId} \t START" );
        recurringJob.DoJob();
        Logger.LogInformation( $"{jobId} \t END" );
      }
      catch( Exception exception )
      {
        Logger.LogError( exception, $"{jobId} \t {exception.Message}" );
        // RefireImmediately is off, so a failed job waits for its next scheduled run.
        throw new JobExecutionException( exception ) { RefireImmediately = false };
      }
    }

    /// <summary>
    /// Only a name is given, so Quartz places the job detail in its default group.
    /// </summary>
    protected IJobDetail GetJobDetailQuartz(Type jobType, string jobId)
    {
      return JobBuilder.Create( jobType )
        .WithIdentity( jobId )
        .Build();
    }
  }
}
