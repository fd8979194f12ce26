/*
 * Recurring job that has the installation info updater call SendInstallationInfoToFlowHome. Its
 * cron schedule is read from InstallationInfoUpdateCronExpression. Like the license downloader job
 * it has no fallback: GetCronExpression throws ConfigurationErrorsException when the setting is
 * missing or empty. The parameterless constructor resolves its services from the global resolver;
 * the other constructor takes them as arguments.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.Services.InstallationInfo;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Quartz;
using System.Configuration;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
  public class ServerInstallationInfoUpdateJob : BaseJob, IRecurringJob
  {
    private const string JOB_ID = "ServerInstallationInfoUpdateJob";

    private IServerInstallationInfoUpdater ServerInstallationInfoUpdater { get; }

    private IConfigurationManager ConfigurationManager { get; }

    public ServerInstallationInfoUpdateJob()
      : base( NcILogger.Logger )
    {
      this.ConfigurationManager = NcDependencyResolver.Instance.Resolve<IConfigurationManager>();
      this.ServerInstallationInfoUpdater = NcDependencyResolver.Instance.Resolve<IServerInstallationInfoUpdater>();
    }

    public ServerInstallationInfoUpdateJob( IConfigurationManager configurationManager, IServerInstallationInfoUpdater serverInstallationInfoUpdater, ILogger logger )
      : base( logger )
    {
      this.ConfigurationManager = configurationManager;
      this.ServerInstallationInfoUpdater = serverInstallationInfoUpdater;
    }

    public override string GetJobId()
    {
      return JOB_ID;
    }

    public void DoJob()
    {
      // An exception here reaches BaseJob's Execute, which logs it and rethrows it as a
      // JobExecutionException without an immediate refire.
      ServerInstallationInfoUpdater.SendInstallationInfoToFlowHome();
    }

    public IJobDetail GetJobDetailQuartz()
    {
      return base.GetJobDetailQuartz( this.GetType(), JOB_ID );
    }

    public override string GetCronExpression()
    {
      // Null and the empty string both count as missing. A whitespace-only value passes this check
      // and goes to the trigger builder unchanged.
      var setting = ConfigurationManager.GetStringSetting( "InstallationInfoUpdateCronExpression" );

      if( string.IsNullOrEmpty(setting) )
      {
        throw new ConfigurationErrorsException( "Unable to find 'InstallationInfoUpdateCronExpression' setting in config file.");
      }
      return setting;
    }
  }
}
