// Stand-in for Hangfire.Core (its net48 build needs the Owin package, which no registry serves): recurring
// jobs that a background server runs on their cron schedule (cron parsed by the served Quartz), with the
// last run of each job kept in the configured JobStorage.
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Threading;
using Quartz;

namespace Hangfire
{
    public interface IGlobalConfiguration
    {
    }

    public static class GlobalConfiguration
    {
        public static IGlobalConfiguration Configuration { get; } = new Settings();

        internal static bool ConsoleLog { get; set; }

        /// <summary>Writes to the console once <see cref="GlobalConfigurationExtensions.UseColouredConsoleLogProvider"/> was called; errors in red.</summary>
        internal static void Log(string message, Exception error = null)
        {
            if (!ConsoleLog)
            {
                return;
            }

            if (error != null)
            {
                Console.ForegroundColor = ConsoleColor.Red;
            }

            Console.WriteLine($"{DateTime.Now:HH:mm:ss} Hangfire: {message}{(error == null ? string.Empty : Environment.NewLine + error)}");
            Console.ResetColor();
        }

        private sealed class Settings : IGlobalConfiguration
        {
        }
    }

    public static class GlobalConfigurationExtensions
    {
        public static IGlobalConfiguration UseColouredConsoleLogProvider(this IGlobalConfiguration configuration)
        {
            GlobalConfiguration.ConsoleLog = true;
            return configuration;
        }
    }

    /// <summary>Where the recurring jobs' last runs are kept.</summary>
    public abstract class JobStorage
    {
        public static JobStorage Current { get; set; }

        internal static JobStorage Configured => Current ?? throw new InvalidOperationException("No JobStorage is configured: set JobStorage.Current (e.g. through a storage extension of GlobalConfiguration.Configuration) first.");

        public abstract DateTime? GetLastExecution(string recurringJobId);

        public abstract void SetLastExecution(string recurringJobId, DateTime executedAtUtc);

        public abstract void RemoveRecurringJob(string recurringJobId);
    }

    public static class RecurringJob
    {
        internal static readonly ConcurrentDictionary<string, Entry> Jobs = new ConcurrentDictionary<string, Entry>();

        /// <summary>Runs <paramref name="methodCall"/> at each time <paramref name="cronExpression"/> gives; a run missed since the stored last one runs at once.</summary>
        public static void AddOrUpdate(string recurringJobId, Expression<Action> methodCall, string cronExpression)
        {
            var last = JobStorage.Configured.GetLastExecution(recurringJobId);
            Jobs[recurringJobId] = new Entry
            {
                Action = methodCall.Compile(),
                Cron = new CronExpression(cronExpression),
                Last = last.HasValue ? new DateTimeOffset(DateTime.SpecifyKind(last.Value, DateTimeKind.Utc)) : DateTimeOffset.UtcNow
            };
        }

        public static void RemoveIfExists(string recurringJobId)
        {
            Jobs.TryRemove(recurringJobId, out _);
            JobStorage.Configured.RemoveRecurringJob(recurringJobId);
        }

        internal sealed class Entry
        {
            public Action Action;
            public CronExpression Cron;
            public DateTimeOffset Last;
            public int Running;
        }
    }

    /// <summary>Checks the recurring jobs every second and runs each due one on the thread pool, one run of a job at a time.</summary>
    public class BackgroundJobServer : IDisposable
    {
        private readonly JobStorage storage = JobStorage.Configured;
        private readonly Timer timer;

        public BackgroundJobServer()
        {
            timer = new Timer(_ => RunDueJobs(), null, 1000, 1000);
        }

        public void Dispose()
        {
            using (var stopped = new ManualResetEvent(false))
            {
                timer.Dispose(stopped);
                stopped.WaitOne();
            }
        }

        private void RunDueJobs()
        {
            var now = DateTimeOffset.UtcNow;
            foreach (var pair in RecurringJob.Jobs)
            {
                var job = pair.Value;
                var next = job.Cron.GetTimeAfter(job.Last);
                if (next == null || next > now || Interlocked.CompareExchange(ref job.Running, 1, 0) != 0)
                {
                    continue;
                }

                job.Last = now;
                storage.SetLastExecution(pair.Key, now.UtcDateTime);
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        GlobalConfiguration.Log($"recurring job {pair.Key} started");
                        job.Action();
                        GlobalConfiguration.Log($"recurring job {pair.Key} succeeded");
                    }
                    catch (Exception ex)
                    {
                        GlobalConfiguration.Log($"recurring job {pair.Key} failed", ex);
                    }
                    finally
                    {
                        Interlocked.Exchange(ref job.Running, 0);
                    }
                });
            }
        }
    }
}
