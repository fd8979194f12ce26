/*
 * Deletes, with raw SQL, every Plugin row whose Description is 'Application Overview', and reports
 * itself as migration version 6.8.0.1.
 */
using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Migrations
{
    public class FlowApplicationOverviewMigration6800To6801 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        public FlowApplicationOverviewMigration6800To6801(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public Version MigrationVersion
        {
            get { return new Version(6, 8, 0, 1); }
        }

        public void Execute()
        {
            // If no row matches the description, the statement changes nothing.
            executeRawSqlService.Execute($"delete from Plugin where Description= 'Application Overview'",false);
        }
    }
}
