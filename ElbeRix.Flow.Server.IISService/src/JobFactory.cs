/*
 * Assembles the list of recurring jobs the bootstrappers schedule, building new job objects from
 * current configuration on every call. The LDAP and Azure directory sync jobs are added only when
 * their stored config asks for scheduled sync, and the Azure one also needs every field set. Seven
 * service jobs are always added, followed by whatever the workflow scheduler job factory produces.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.IISService.Jobs;
using ElbeRix.Flow.Server.Services.InstallationInfo;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Framework.Configuration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.IISService
{
    public class JobFactory : IJobFactory
    {
        private readonly IEventProcessorService _eventProcessorService;
        private readonly ILogger _logger;
        private readonly IExtendedServerDataSource _dataSource;
        private readonly IWorkflowSchedulerService _workflowSchedulerService;
        private readonly IConfigurationManager _configurationManager;
        private readonly ILicenseUpdater _licenseUpdater;
        private readonly IUsageFileGenerator _usageFileGenerator;
        private readonly IServerInstallationInfoUpdater _serverInstallationInfoUpdater;
        private readonly ICleanUpService _cleanUpService;
        private readonly IUpgradeCompanionService _upgradeCompanionService;

        /// <summary>
        /// Only stores the services; nothing is resolved or validated until GetRecurringJobs builds
        /// the jobs.
        /// </summary>
        public JobFactory(ILogger logger,
                          IExtendedServerDataSource dataSource,
                          IEventProcessorService eventProcessorService,
                          IWorkflowSchedulerService workflowSchedulerService,
                          IConfigurationManager configurationManager,
                          ILicenseUpdater licenseUpdater,
                          IUsageFileGenerator usageFileGenerator,
                          IServerInstallationInfoUpdater serverInstallationInfoUpdater,
                          ICleanUpService cleanUpService,
                          IUpgradeCompanionService upgradeCompanionService)
        {
            this._eventProcessorService = eventProcessorService;
            this._logger = logger;
            this._dataSource = dataSource;
            this._workflowSchedulerService = workflowSchedulerService;
            this._configurationManager = configurationManager;
            _licenseUpdater = licenseUpdater;
            _usageFileGenerator = usageFileGenerator;
            _serverInstallationInfoUpdater = serverInstallationInfoUpdater;
            _cleanUpService = cleanUpService;
            _upgradeCompanionService = upgradeCompanionService;
        }

        /// <summary>
        /// Configuration is read here each time rather than cached, so
        /// QuartzBootstrapper.ReSchedule or a restart sees changed sync times and settings.
        /// </summary>
        public IList<IRecurringJob> GetRecurringJobs()
        {
            var recurringJobs = new List<IRecurringJob>();

            ServerAdLdapConfig serverAdLdapConfig = _dataSource.AdSyncSource.GetAdLdapConfigOrNull();
            // A null config makes the left side null, which fails the == true test, so no LDAP
            // sync job is added.
            if (serverAdLdapConfig?.ScheduleSync == true)
            {
                recurringJobs.Add(new AdSyncJob(serverAdLdapConfig));
            }

            ServerAdAzureConfig serverAdAzureConfig = _dataSource.AdSyncSource.GetAdAzureConfigOrNull();
            if (serverAdAzureConfig?.ScheduleSync == true)
            {
                // A partial Azure config is logged and skipped rather than thrown, so the
                // remaining jobs are still returned.
                if (!serverAdAzureConfig.AllSet())
                {
                    _logger.LogError("Azure ad config was partially configured, but all fields need to have values");
                }
                else
                {
                    recurringJobs.Add(new AzureAdSyncJob(serverAdAzureConfig));
                }
            }

            // These seven jobs are added unconditionally; each works out its own schedule, for
            // example ArchivingJob reads its hour from configuration.
            recurringJobs.Add(new ProcessEventJob(this._eventProcessorService, this._logger));

            recurringJobs.Add(new ArchivingJob(_dataSource, _configurationManager, _logger));

            recurringJobs.Add(new LicenseDownloaderUpdaterJob(_configurationManager, _licenseUpdater, _logger));

            recurringJobs.Add(new LicenseUsageUpdaterJob(_usageFileGenerator, _logger));

            recurringJobs.Add(new ServerInstallationInfoUpdateJob(_configurationManager, _serverInstallationInfoUpdater, _logger));

            recurringJobs.Add(new CleanUpJob(_cleanUpService, _configurationManager, _logger));

            recurringJobs.Add(new UpgradeCompanionJob(_upgradeCompanionService, _configurationManager, _logger));

            // Workflow jobs come last, so the list holds seven fixed jobs, up to two sync jobs,
            // plus however many WorkflowSchedulerJobFactory returns.
            WorkflowSchedulerJobFactory workflowSchedulerJobFactory = new WorkflowSchedulerJobFactory(_workflowSchedulerService, _logger);
            recurringJobs.AddRange(workflowSchedulerJobFactory.GetScheduledJobs());

            return recurringJobs;
        }
    }
}
