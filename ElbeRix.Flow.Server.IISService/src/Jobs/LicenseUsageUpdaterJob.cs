/*
 * Recurring job that has the usage file generator call UpdateCurrentUsageFileIfNeeded. It runs on
 * a fixed daily schedule built from DailyTimeConfig with arguments 0 and 0, and no configuration
 * is read. It offers a resolver-based constructor and one that takes its dependencies as
 * arguments.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Quartz;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
  public class LicenseUsageUpdaterJob : BaseJob, IRecurringJob
  {
    private readonly IUsageFileGenerator _usageFileGenerator;
    private const string JOB_ID = "LicenseUsageUpdater";
    /// <summary>
    /// Built once per instance with fixed arguments, so changing this schedule means changing the
    /// code.
    /// </summary>
    private readonly DailyTimeConfig _scheduledTimeConfig = new DailyTimeConfig( 0, 0 );

    public LicenseUsageUpdaterJob()
      : base( NcILogger.Logger )
    {
      _usageFileGenerator = NcDependencyResolver.Instance.Resolve<IUsageFileGenerator>();
    }

    public LicenseUsageUpdaterJob( IUsageFileGenerator usageFileGenerator, ILogger logger ) : base( logger )
    {
      _usageFileGenerator = usageFileGenerator;
    }

    public void DoJob()
    {
      _usageFileGenerator.UpdateCurrentUsageFileIfNeeded();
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
