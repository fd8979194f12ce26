/*
 * Recurring job that calls the license updater's DownloadLicenseIfNeeded. Its cron schedule comes
 * only from configuration and has no fallback. The parameterless constructor resolves the
 * configuration manager and updater from the global resolver; the other constructor takes them as
 * arguments.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Quartz;
using System.Configuration;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
  public class LicenseDownloaderUpdaterJob : BaseJob, IRecurringJob
  {
    private const string JOB_ID = "LicenseDownloaderUpdater";
    private ILicenseUpdater LicenseUpdater { get; }
    private IConfigurationManager ConfigurationManager { get; }

    public LicenseDownloaderUpdaterJob()
      : base( NcILogger.Logger )
    {
      this.ConfigurationManager = NcDependencyResolver.Instance.Resolve<IConfigurationManager>();
      this.LicenseUpdater = NcDependencyResolver.Instance.Resolve<ILicenseUpdater>();
    }

    public LicenseDownloaderUpdaterJob( IConfigurationManager configurationManager, ILicenseUpdater licenseUpdater, ILogger logger )
      : base( logger )
    {
      this.ConfigurationManager = configurationManager;
      this.LicenseUpdater = licenseUpdater;
    }

    public void DoJob()
    {
      LicenseUpdater.DownloadLicenseIfNeeded();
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
      // A missing or empty LicenseAutoUpdateCronExpression throws ConfigurationErrorsException, so
      // building this job's trigger fails instead of using a default schedule. Any other value is
      // returned unchecked, and the trigger builder parses it.
      var setting = ConfigurationManager.GetStringSetting( "LicenseAutoUpdateCronExpression" );

      if( string.IsNullOrEmpty( setting ) )
      {
        throw new ConfigurationErrorsException( "Unable to find 'LicenseAutoUpdateCronExpression' setting in config file." );
      }

      return setting;
    }
  }
}
