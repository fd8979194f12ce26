/*
 * Follows the same pattern as the LDAP sync job but for Azure Active Directory. DoJob syncs the
 * Azure source through ISyncService. The daily cron time comes from the Azure config's sync hour
 * and minute. JobFactory creates it only when that config is fully set.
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
    public class AzureAdSyncJob : BaseJob, IRecurringJob, IJob
    {
        private readonly DailyTimeConfig _timeConfig;
        private readonly ISyncService _syncService;
        private const string JOB_ID = "AzureAdSyncJob";

        /// <summary>
        /// Resolves the sync service only; with _timeConfig unset, this instance suits running
        /// DoJob, not supplying a schedule.
        /// </summary>
        public AzureAdSyncJob() : base(NcILogger.Logger)
        {
            _syncService = NcDependencyResolver.Instance.Resolve<ISyncService>();
        }

        public AzureAdSyncJob(ServerAdAzureConfig syncConfig)
            : base(NcILogger.Logger)
        {
            _timeConfig = new DailyTimeConfig(syncConfig.SyncHour, syncConfig.SyncMinute);
            _syncService = NcDependencyResolver.Instance.Resolve<ISyncService>();
        }

        /// <summary>
        /// Takes every dependency directly, with the arguments in a different order from
        /// AdSyncJob's matching constructor.
        /// </summary>
        public AzureAdSyncJob(DailyTimeConfig dailyTimeConfig, ILogger ncLogger, ISyncService syncService) :
            base(ncLogger)
        {
            this._timeConfig = dailyTimeConfig;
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

        public void DoJob()
        {
            _syncService.Sync(Communication.DC.SharedSyncSource.AzureActiveDirectory);
        }

        public override string GetCronExpression()
        {
            return this._timeConfig.GetCronExpression();
        }
    }
}
