using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Migrations
{
    public class ResourceBucketsPluginMigration65011To65012 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public ResourceBucketsPluginMigration65011To65012(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6, 5, 0, 12);

        public void Execute()
        {
            // PluginId comes from a scalar subquery: if no plugin row has that code the value is
            // NULL, and if more than one does, SQL Server rejects the statement.
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = 'ResourceBuckets' ))");
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 0, (select Id from [Plugin] where [Code] = 'ResourceBuckets' ))");
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select Id from [Plugin] where [Code] = 'ResourceBuckets' ))");
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, (select Id from [Plugin] where [Code] = 'ResourceBuckets' ))");

            // onRowSelected and onRefresh are inserted again with CommandType 1, so each gets one
            // row per type, while onGenericTreeNodeSelected and onFilter get only type 0.
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select Id from [Plugin] where [Code] = 'ResourceBuckets' ))");
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, (select Id from [Plugin] where [Code] = 'ResourceBuckets' ))");
        }
    }
}
