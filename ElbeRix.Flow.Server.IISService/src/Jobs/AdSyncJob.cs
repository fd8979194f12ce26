/*
 * Wraps a scheduled Active Directory LDAP sync. DoJob asks ISyncService to sync the LDAP source.
 * The cron expression comes from the sync hour and minute in the LDAP config, passed through
 * DailyTimeConfig. The job ID is fixed as "AdSyncJob", and Quartz job detail creation is shared
 * through BaseJob.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Quartz;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
    public class AdSyncJob : BaseJob, IRecurringJob, IJob
    {
        private readonly DailyTimeConfig _timeConfig;
        private readonly ISyncService _syncService;
        private const string JOB_ID = "AdSyncJob";

        /// <summary>
        /// Resolves the sync service from the container but leaves _timeConfig unset. Such an
        /// instance serves DoJob and the ID, while schedules come from the config-based
        /// constructor.
        /// </summary>
        public AdSyncJob() : base(NcILogger.Logger)
        {
            _syncService = NcDependencyResolver.Instance.Resolve<ISyncService>();
        }

        public AdSyncJob(ServerAdLdapConfig syncConfig)
            : base(NcILogger.Logger)
        {
            this._timeConfig = new DailyTimeConfig(syncConfig.SyncHour, syncConfig.SyncMinute);
            _syncService = NcDependencyResolver.Instance.Resolve<ISyncService>();
        }

        public AdSyncJob(ISyncService syncService, DailyTimeConfig timeConfig, ILogger logger) :
            base(logger)
        {
            this._timeConfig = timeConfig;
            _syncService = syncService;
        }

        public override string GetJobId()
        {
            return JOB_ID;
        }

        public IJobDetail GetJobDetailQuartz()
        {
            return base.GetJobDetailQuartz(this.GetType(), JOB_ID);
        }

        public override string GetCronExpression()
        {
            return this._timeConfig.GetCronExpression();
        }

        public void DoJob()
        {
            _syncService.Sync(Communication.DC.SharedSyncSource.ActiveDirectoryLDAP);
        }
    }
}
