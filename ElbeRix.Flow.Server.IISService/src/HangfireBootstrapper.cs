/*
 * Runs the recurring jobs from IJobFactory on Hangfire, storing them in a LiteDB file under the
 * server path. Start and Restart both go through StartHangfireJobs. Under a lock, that method
 * starts a job server once, registers with the hosting environment and replaces each recurring job
 * the factory returns. Stop, called directly or by the host at shutdown, disposes the server,
 * removes the factory's job IDs and unregisters.
 */
using Hangfire;
using Hangfire.LiteDB;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.SharedServices;
using System;
using ElbeRix.Flow.Server.IISService.Interfaces;
using System.Web.Hosting;

namespace ElbeRix.Flow.Server.IISService
{ 
    public class HangfireBootstrapper : IJobRunner, IRegisteredObject
    {
        /// <summary>
        /// Guards against starting twice; it is set on the first start and cleared only by Restart,
        /// not by Stop.
        /// </summary>
        private bool _started;
        private readonly object _lockObject = new object();
        private readonly string _databasePath;
        private readonly IJobFactory _jobFactory;
        private readonly ILogger _logger;
        private BackgroundJobServer _backgroundJobServer;
        public HangfireBootstrapper(
            string serverPath,
            IJobFactory jobFactory,
            ILogger logger)
        {
            this._databasePath = serverPath + "\\LiteDBDatabase.db";
            this._jobFactory = jobFactory;
            this._logger = logger;
        }


        public void Start()
        {
            _logger.LogInformation("Hangfire \t START attempt");
            bool started = true;
            StartHangfireJobs(started);
        }
        public void Restart()
        {
            // Clearing the flag first lets StartHangfireJobs pass its already-started check and
            // rebuild the server on the storage configured earlier.
            this._started = false;
            _logger.LogInformation("Hangfire \t RESTART attempt");
            bool restarted = false;
            StartHangfireJobs(restarted);
        }       
        public void ReSchedule(string jobId)
        {
            // Single-job rescheduling is implemented only by the Quartz runner here; callers of
            // this one get NotSupportedException.
            throw new NotSupportedException();
        }

        private void StartHangfireJobs(bool startParam)
        {
            lock (_lockObject)
            {
                if (_started)
                {
                    _logger.LogInformation("Hangfire was already started");
                    return;
                }
                else
                {
                    _logger.LogInformation("Hangfire was not started, starting now");
                    _started = true;
                    // Registration makes the hosting environment call IRegisteredObject.Stop when
                    // the app domain shuts down.
                    HostingEnvironment.RegisterObject(this);

                    // GlobalConfiguration is process-wide, so storage and logging are set up only
                    // on the Start path and not again on Restart.
                    if (startParam)
                    {                        
                        GlobalConfiguration.Configuration
                            .UseColouredConsoleLogProvider()
                            .LiteDbStorage(_databasePath);
                    }

                    // Disposing any previous server before creating a new one keeps a restart from
                    // leaving two servers processing jobs.
                    _backgroundJobServer?.Dispose();
                    _backgroundJobServer = new BackgroundJobServer();
                    UpdateConfigurableRecurringJobs();
                }
            }
        }
        private void UpdateConfigurableRecurringJobs()
        {
            foreach (IRecurringJob recurringJob in _jobFactory.GetRecurringJobs())
            {
                var cronExpression = recurringJob.GetCronExpression();
                string jobId = recurringJob.GetJobId();

                RecurringJob.RemoveIfExists(jobId.ToString());
                RecurringJob.AddOrUpdate(jobId, () => recurringJob.DoJob(), cronExpression);      
                _logger.LogInformation($"Scheduling job \t {jobId} {cronExpression}");
            }
        }

        public void Stop()
        {
            lock (_lockObject)
            {
                _backgroundJobServer?.Dispose();
                _backgroundJobServer = null;
                foreach (IRecurringJob job in _jobFactory.GetRecurringJobs())
                {
                    RecurringJob.RemoveIfExists(job.GetJobId());
                }

                HostingEnvironment.UnregisterObject(this);
            }
        }

        void IRegisteredObject.Stop(bool immediate)
        {
            _logger.LogInformation("Hangfire shutdown");
            Stop();
        }
    }
}
