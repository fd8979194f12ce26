/*
 * Builds the scheduler-backed job runner for the IIS service. Constructor-injected services are
 * held until GetJobRunner reads the bootstrapper setting, wraps them in a new JobFactory and hands
 * it to either a Quartz or a Hangfire runner. The Quartz branch also gets the SQLite command
 * wrapper and a scheduler from Quartz's standard factory. The Hangfire branch gets only the server
 * path, factory and logger. The last runner built is kept in a field and returned.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.Services.InstallationInfo;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Framework.Configuration;
using Quartz.Impl;

namespace ElbeRix.Flow.Server.IISService
{
    /// <summary>
    /// Chooses and builds the job runner from the ServerJobsBootstrapperSource setting.
    /// </summary>
    public class JobRunnerCreator : IJobRunnerFactory
    {
        private readonly ILogger _ncLogger;
        private readonly IExtendedServerDataSource _dataSource;
        private readonly IEventProcessorService _eventProcessorService;
        private readonly ILicenseUpdater _licenseUpdater;
        private readonly IUsageFileGenerator _usageFileGenerator;
        private readonly IServerInstallationInfoUpdater _serverInstallationInfoUpdater;
        private readonly ICleanUpService _cleanUpService;
        private readonly IUpgradeCompanionService _upgradeCompanionService;
        private readonly string _serverMapPath;
        /// <summary>
        /// The only mutable field. It keeps the most recently built runner, which is what
        /// GetJobRunner returns when the setting matches neither case.
        /// </summary>
        private IJobRunner _jobRunner;
        private readonly IConfigurationManager _configurationManager;
        /// <summary>
        /// Used only by the Quartz branch, which runs its table script through it.
        /// </summary>
        private readonly ISQLiteCommand _sqlLiteCommand;
        private readonly IWorkflowSchedulerService _workflowSchedulerService;

        /// <summary>
        /// Only stores the arguments; nothing is validated, built or started until GetJobRunner is
        /// called.
        /// </summary>
        public JobRunnerCreator(
          ILogger ncLogger,
          string serverMapPath,
          IConfigurationManager configurationManager,
          ISQLiteCommand sqlLiteCommand,
          IWorkflowSchedulerService workflowSchedulerService,
          IExtendedServerDataSource dataSource,
          IEventProcessorService eventProcessorService,
          ILicenseUpdater licenseUpdater,
          IUsageFileGenerator usageFileGenerator,
          IServerInstallationInfoUpdater serverInstallationInfoUpdater,
          ICleanUpService cleanUpService,
          IUpgradeCompanionService upgradeCompanionService)
        {
            _dataSource = dataSource;
            _eventProcessorService = eventProcessorService;
            _licenseUpdater = licenseUpdater;
            _usageFileGenerator = usageFileGenerator;
            _serverInstallationInfoUpdater = serverInstallationInfoUpdater;
            _cleanUpService = cleanUpService;
            _upgradeCompanionService = upgradeCompanionService;
            this._serverMapPath = serverMapPath;
            this._ncLogger = ncLogger;
            this._configurationManager = configurationManager;
            _sqlLiteCommand = sqlLiteCommand;
            _workflowSchedulerService = workflowSchedulerService;
        }

        /// <summary>
        /// A missing or unparseable setting selects Quartz; each call builds a new JobFactory and
        /// runner and overwrites the stored one.
        /// </summary>
        public IJobRunner GetJobRunner()
        {
            // The setting is looked up again on each call rather than cached in this class.
            var jobBootStrapperSourceSetting = JobFactoryEnums.EnumDataSource(
                _configurationManager.GetStringSetting(JobFactoryEnums.SERVER_JOBS_BOOTSTRAPPER_SOURCE),
                JobFactoryEnums.JobsBootStrapperTypes.Quartz);

            // The factory is built before the branch is chosen, so both runner types draw their
            // recurring jobs from the same set of services.
            JobFactory jobFactory = 
                new JobFactory(
                _ncLogger, 
                _dataSource, 
                _eventProcessorService, 
                _workflowSchedulerService, 
                _configurationManager,
                _licenseUpdater, 
                _usageFileGenerator, 
                _serverInstallationInfoUpdater, 
                _cleanUpService,
                _upgradeCompanionService);
            // Only the two defined values reach a case; any other number parsed from the setting
            // leaves the previous runner, which can be null on first call.
            switch (jobBootStrapperSourceSetting)
            {
                // The scheduler is obtained synchronously here, while the runner is being
                // constructed, before the runner's Start is ever called.
                case JobFactoryEnums.JobsBootStrapperTypes.Quartz:
                    // Quartz gets its scheduler from the default StdSchedulerFactory, so its
                    // configuration comes from the standard Quartz properties.
                    _jobRunner = new QuartzBootstrapper(this._serverMapPath, jobFactory, _ncLogger, _sqlLiteCommand, new StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult());
                    break;
                case JobFactoryEnums.JobsBootStrapperTypes.Hangfire:
                    // The Hangfire runner takes no scheduler or SQLite wrapper; it derives its own
                    // storage file from the server map path.
                    _jobRunner = new HangfireBootstrapper(this._serverMapPath, jobFactory, _ncLogger);
                    break;
            }
            
            return _jobRunner;
        }
    }
}
