/*
 * Quartz job for one scheduled workflow: it runs a server object's machine flow as the configured
 * machine user. The start time, optional repeat interval and optional end all come from its
 * schedule configuration. Init stores the configuration and also serializes it to JSON, and
 * GetJobDetailQuartz attaches that JSON as job data. When Quartz later creates a fresh instance
 * through the parameterless constructor, PrepareExecution restores the configuration from that
 * data. So Init must be called before the job id, trigger or job detail is requested. Each job is
 * keyed by its server object id in the WorkflowScheduler group.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Newtonsoft.Json;
using Quartz;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
  public class WorkflowSchedulerJob : BaseJob, IRecurringJob
  {
    private readonly IWorkflowSchedulerService workflowSchedulerService;
    private SharedFlowServerObjectScheduleConfiguration config;
    private IDictionary<string, object> jobData;

    private static readonly string GroupName = "WorkflowScheduler";
    public WorkflowSchedulerJob()
      : base( NcILogger.Logger )
    {
      this.workflowSchedulerService = NcDependencyResolver.Instance.Resolve<IWorkflowSchedulerService>();
    }

    public WorkflowSchedulerJob( IWorkflowSchedulerService workflowSchedulerService, ILogger logger )
      : base( logger )
    {
      this.workflowSchedulerService = workflowSchedulerService;
    }

    /// <summary>
    /// Throws NullReferenceException while config is unset, and GetJobId inherits this.
    /// </summary>
    private Guid ServerObjectId => config.ServerObjectIdentifier;

    public WorkflowSchedulerJob Init(
      SharedFlowServerObjectScheduleConfiguration configuration )
    {
      config = configuration;
      jobData = new Dictionary<string, object>();
      // Stored as a JSON string under "config" so it can travel in the Quartz job data map;
      // PrepareExecution reads the same key back.
      jobData[ "config" ] = JsonConvert.SerializeObject( configuration, Formatting.Indented );
      return this;
    }

    protected override void PrepareExecution( IJobExecutionContext context )
    {
      // State is restored only when it is missing, so an instance already set up by Init keeps its
      // own configuration.
      if( jobData == null || config == null )
      {
        // The cast expects "config" to hold the string that Init wrote.
        jobData = context.JobDetail.JobDataMap.WrappedMap;
        config = JsonConvert.DeserializeObject<SharedFlowServerObjectScheduleConfiguration>( (string)jobData[ "config" ] );
      }
    }

    public override ITrigger GetTriggerQuartz( string jobId )
    {
      if( config == null )
      {
        throw new InvalidOperationException( "Scheduled workflow is missing a configuration, call init with config or prepare execution with context." );
      }

      // No cron is used here. The trigger starts at the configuration's next start time and gets
      // an endless repeat interval only for repeating schedules. Without that schedule the trigger
      // fires only once.
      var triggerBuilder = TriggerBuilder.Create()
        .WithIdentity( jobId )
        .StartAt( config.NextStart() );
      if( config.IsRepeating() )
      {
        triggerBuilder = triggerBuilder.WithSchedule( SimpleScheduleBuilder
          .Create()
          .WithInterval( config.RepeatTimeSpan() )
          .RepeatForever() );
      }
      // An end time is set only when HasEnd is true and EndTz also has a value; otherwise the
      // trigger has no end.
      if( config.HasEnd )
        if( config.EndTz != null )
          triggerBuilder = triggerBuilder.EndAt( config.EndTz.Value );


      return triggerBuilder.Build();
    }

    public void DoJob()
    {
      if( config == null )
      {
        throw new InvalidOperationException( "Scheduled workflow is missing a configuration, call init with config or prepare execution with context." );
      }

      // Blocks on the asynchronous run so the result can be logged and any exception reaches
      // BaseJob's error handling.
      var result =
        Task.Run( () => workflowSchedulerService.RunMachineFlowAsync( ServerObjectId, config.MachineUser ) )
          .GetAwaiter()
          .GetResult();

      // The doubled braces produce literal braces, so the line reads the job id, then RESULT, then
      // the result inside {IsSuccess: ...}.
      Logger.LogInformation( $"{GetJobId()} \t RESULT" + $" \t {{IsSuccess: {result}}}" );
    }

    public override string GetJobId()
    {
      return ServerObjectId.ToString();
    }

    public IJobDetail GetJobDetailQuartz()
    {
      // Unlike BaseJob's version, this puts the job into the WorkflowScheduler group and carries
      // the serialized configuration that PrepareExecution needs later.
      return JobBuilder.Create( GetType() )
        .WithIdentity( CreateJobKey( GetJobId() ) )
        .SetJobData( new JobDataMap( jobData ) )
        .Build();
    }

    public override string GetCronExpression()
    {
      // Scheduling for this job goes through the overridden GetTriggerQuartz, so a cron expression
      // is never available.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Static, so a job key can be built from a server object id string without an instance; it
    /// matches the key GetJobDetailQuartz uses.
    /// </summary>
    public static JobKey CreateJobKey( string jobId )
    {
      return new JobKey( jobId, GroupName );
    }
  }
}
