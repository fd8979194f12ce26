using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Inbox.Migrations
{
    public class InboxMigration6201To6202 : IMigration
    {
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        public InboxMigration6201To6202(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6, 2, 0, 2);

        public void Execute()
        {
            // No column list is given, so the values depend on the Command table's column order.
            // The subquery requires an existing Plugin row with Code 'Inbox'.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[Command] VALUES ('onInboxRefreshed',0, (SELECT Id from Plugin where Code = 'Inbox'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[Command] VALUES ('onInboxRefreshed',1, (SELECT Id from Plugin where Code = 'Inbox'))", false);
        }
    }
}
