/*
 * Extends the Quartz IJob with a job id, a cron schedule, the work itself in DoJob, and builders
 * for its Quartz job detail and trigger.
 */
using Quartz;

namespace ElbeRix.Flow.Server.IISService.Interfaces
{
  public interface IRecurringJob : IJob
  {
    string GetJobId();
    string GetCronExpression();
    void DoJob();

    IJobDetail GetJobDetailQuartz();
    ITrigger GetTriggerQuartz( string jobId );
  }
}
