// Stand-in for Hangfire.LiteDB (no registry serves it): the Hangfire job storage kept in a LiteDB file
// (served LiteDB), holding the last run of each recurring job.
using System;
using LiteDB;

namespace Hangfire.LiteDB
{
    public static class LiteDbStorageExtensions
    {
        /// <summary>Makes a LiteDB file (path or LiteDB connection string) the current job storage.</summary>
        public static IGlobalConfiguration LiteDbStorage(this IGlobalConfiguration configuration, string connectionString)
        {
            JobStorage.Current = new LiteDbStorage(connectionString);
            return configuration;
        }
    }

    public class LiteDbStorage : JobStorage
    {
        private readonly LiteDatabase database;

        public LiteDbStorage(string connectionString)
        {
            database = new LiteDatabase(connectionString);
        }

        private ILiteCollection<BsonDocument> RecurringJobs => database.GetCollection("recurringJobs");

        public override DateTime? GetLastExecution(string recurringJobId)
        {
            var document = RecurringJobs.FindById(recurringJobId);
            return document == null ? null : document["LastExecution"].AsDateTime.ToUniversalTime();
        }

        public override void SetLastExecution(string recurringJobId, DateTime executedAtUtc)
        {
            RecurringJobs.Upsert(new BsonDocument { ["_id"] = recurringJobId, ["LastExecution"] = executedAtUtc });
        }

        public override void RemoveRecurringJob(string recurringJobId)
        {
            RecurringJobs.Delete(recurringJobId);
        }
    }
}
