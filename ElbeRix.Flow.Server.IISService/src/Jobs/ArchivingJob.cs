/*
 * Schedules a daily archiving run: DoJob calls Archive on the extended server data source. The
 * cron expression is rebuilt on each call from a configured hour, with the minute fixed at zero.
 * The parameterless constructor resolves both services from the container.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Quartz;

namespace ElbeRix.Flow.Server.IISService.Jobs
{
    public class ArchivingJob : BaseJob, IRecurringJob, IJob
    {
        private readonly IExtendedServerDataSource _extendedServerDataSource;
        private readonly IConfigurationManager _configurationManager;
        private const string JOB_ID = "ArchivingJob";

        public ArchivingJob() : base(NcILogger.Logger)
        {
            _extendedServerDataSource = NcDependencyResolver.Instance.Resolve<IExtendedServerDataSource>();
            _configurationManager = NcDependencyResolver.Instance.Resolve<IConfigurationManager>();
        }

        public ArchivingJob(IExtendedServerDataSource extendedServerDataSource,
            IConfigurationManager configurationManager,
            ILogger logger) : base(logger)
        {
            _extendedServerDataSource = extendedServerDataSource;
            _configurationManager = configurationManager;
        }

        /// <summary>
        /// Runs synchronously with no exception handling, so any failure from Archive reaches the
        /// scheduler that invoked it.
        /// </summary>
        public void DoJob()
        {
            _extendedServerDataSource.Archive();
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
            // The hour comes from Archiving_ScheduleHour with 22 passed as the default, e.g. 22
            // yields "0 0 22 ? * *". DailyTimeConfig turns a negative setting into hour 0.
            int scheduleHour = _configurationManager.GetIntSetting("Archiving_ScheduleHour", 22);
            const int scheduleMinute = 00;
            var timeConfig = new DailyTimeConfig(scheduleHour, scheduleMinute);
            return timeConfig.GetCronExpression();
        }
    }
}
