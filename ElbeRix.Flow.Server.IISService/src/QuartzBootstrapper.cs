/*
 * Runs the recurring jobs from IJobFactory on an injected Quartz scheduler, with tables kept in a
 * SQLite file under the server path. Start first runs the embedded table script against that file,
 * then starts the scheduler and schedules every job. Restart does the same without the table
 * script. ReSchedule refreshes a single job by ID, and Stop shuts the scheduler down under a lock.
 * Quartz calls are asynchronous and are waited on synchronously throughout.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.IISService.Interfaces;
using ElbeRix.Flow.Server.IISService.Jobs;
using ElbeRix.Flow.Server.IISService.Properties;
using ElbeRix.Flow.Server.SharedServices;
using Quartz;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ElbeRix.Flow.Server.IISService
{
    public class QuartzBootstrapper : IJobRunner
    {
        private readonly string _quartzDatabasePath;
        private readonly IJobFactory _jobFactory;
        private readonly ILogger _logger;
        private readonly IScheduler _scheduler;
        private readonly ISQLiteCommand _sqlLiteCommand;
        private readonly object _lockObject = new object();
        public QuartzBootstrapper(
            string serverPath,
            IJobFactory jobFactory,
            ILogger logger,
            ISQLiteCommand sqlLiteCommand,
            IScheduler scheduler)
        {
            this._jobFactory = jobFactory;
            this._logger = logger;
            _quartzDatabasePath = serverPath + "\\QuartzDatabase.db";
            _sqlLiteCommand = sqlLiteCommand;
            this._scheduler = scheduler;         
        }

        public void Start()
        {
            _logger.LogInformation("Quartz \t START attempt");
            // The table script runs on every Start, before the scheduler starts, against whatever
            // file already exists at that path.
            this.CreateQuartzNetTables();
            bool isRestart = true;
            QuartzSchedularStart(isRestart);
        }
        public void Restart()
        {
            _logger.LogInformation("Quartz \t RESTART attempt");
            bool isStarted = true;
            QuartzSchedularStart(isStarted); 
        }
        
         /// <summary>
         /// Looks the ID up in a freshly built job list. If the job is still produced, it is
         /// replaced with its current trigger. Otherwise any workflow job stored under that key is
         /// deleted so it stops firing.
         /// </summary>
         public void ReSchedule(string jobId)
        {
            var recurringJob = _jobFactory.GetRecurringJobs().FirstOrDefault(r => r.GetJobId() == jobId);

            if (recurringJob != null)
            {
                ScheduleRecurringJob(this._scheduler, recurringJob);
            }

            else
            {
                if (_scheduler.CheckExists(WorkflowSchedulerJob.CreateJobKey(jobId)).GetAwaiter().GetResult())
                {
                    _scheduler.DeleteJob(WorkflowSchedulerJob.CreateJobKey(jobId)).GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Both callers pass true. The flag turns false only when starting fails with something
        /// other than SchedulerConfigException, and then no jobs are scheduled. After a
        /// SchedulerConfigException the method handles jobs named in the error and retries Start
        /// once; a second failure is not caught here.
        /// </summary>
        private void QuartzSchedularStart(bool isStarted)
        {
            try
            {
                this._scheduler.Start().GetAwaiter().GetResult();
            }
            catch (SchedulerConfigException e)
            {
                this._logger.LogError(e,$"Quartz.Net Exception {e.Message}...");
                this.RemoveNonExistingJobs(e, this._scheduler);
                this._scheduler.Start().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                this._logger.LogError(e,$"Quartz.Net Exception {e.Message}...");
                isStarted = false;
            }

            if (isStarted)
            {
                this._logger.LogInformation("QuartzScheduler \t START");
                this.QuartzFactoryStart(this._scheduler);
                this._logger.LogInformation("QuartzScheduler \t STOP");
            }
        }
        private void CreateQuartzNetTables()
        {
           _sqlLiteCommand.ExecuteTextCommand(_quartzDatabasePath, Resources.quartz_tables.ToString());
        }
        private void QuartzFactoryStart(IScheduler scheduler)
        {
            foreach (IRecurringJob recurringJob in this._jobFactory.GetRecurringJobs())
            {
                this.ScheduleRecurringJob(scheduler, recurringJob);
            }
        }

        /// <summary>
        /// Quartz rejects scheduling a job whose key already exists, so any stored job with the
        /// same key is deleted first. A null job ID skips the job, while a null detail or trigger
        /// throws.
        /// </summary>
        private void ScheduleRecurringJob(IScheduler scheduler, IRecurringJob recurringJob)
        {

            string jobId = recurringJob.GetJobId();
            if (jobId != null)
            {
                IJobDetail job = recurringJob.GetJobDetailQuartz() ?? throw new NullReferenceException("New Job Detail Implementation is required.");
                ITrigger trigger = recurringJob.GetTriggerQuartz(jobId) ?? throw new NullReferenceException("New Trigger Implementation is required.");

                if (scheduler.CheckExists(job.Key).GetAwaiter().GetResult())
                {
                    scheduler.DeleteJob(job.Key).GetAwaiter().GetResult();
                }

                scheduler.ScheduleJob(job, trigger).GetAwaiter().GetResult();
                this._logger.LogInformation("Scheduling job \t " + jobId +  " \t");
            }

        }

        /// <summary>
        /// Walks the exception and its inner exceptions via ParseExceptions, collecting the
        /// TypeName of each TypeLoadException, that is, the name of each type that failed to load.
        /// </summary>
        private void RemoveNonExistingJobs(Exception ex, IScheduler scheduler)
        {
            IList<string> jobNames = new List<string>();
            Exception exceptionCondition = ex;

            while (exceptionCondition != null)
            {
                if (exceptionCondition is TypeLoadException typeLoadException)
                {
                    jobNames.Add(typeLoadException.TypeName);
                }

                exceptionCondition = this.ParseExceptions(exceptionCondition);
            }

            if (jobNames.Count > 0)
            {
                foreach (string jobName in jobNames)
                {
                    if (!_scheduler.CheckExists(new JobKey(jobName)).GetAwaiter().GetResult())
                    {
                        scheduler.DeleteJob(new JobKey(jobName)).GetAwaiter().GetResult();
                    }
                }
            }
        }

        private Exception ParseExceptions(Exception ex)
        {
            return ex.InnerException;
        }

        /// <summary>
        /// Shutdown() without arguments does not wait for running jobs to finish; the lock
        /// serializes concurrent Stop calls.
        /// </summary>
        public void Stop()
        {
            lock (_lockObject)
            {
                _scheduler.Shutdown().GetAwaiter().GetResult();
            }
        }
    }
}
