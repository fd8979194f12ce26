/*
 * Migration that rebuilds the command rows of the plugin whose Code is 'Scheduler'. Execute first
 * removes every such command and then inserts a fixed set. Four codes are added with CommandType
 * 0, and onRowSelected and onRefresh are added again with CommandType 1. The result is six rows,
 * whatever existed before.
 */
using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.Migrations
{
    public class SchedulerPluginMigration6801To6802 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public SchedulerPluginMigration6801To6802(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService;
        }
        public Version MigrationVersion => new Version(6, 8, 0, 13);

        public void Execute()
        {
            // Deleting before inserting keeps reruns from piling up duplicates; any Scheduler
            // command not listed below is lost.
            executeRawSqlService.Execute("DELETE FROM [Command] WHERE PluginId = (select Id from [Plugin] where [Code] = 'Scheduler')", false);

            // Each insert finds the plugin Id through a subquery on Code; if no Plugin row
            // matches, the subquery yields NULL for PluginId.
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = 'Scheduler' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 0, (select Id from [Plugin] where [Code] = 'Scheduler' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select Id from [Plugin] where [Code] = 'Scheduler' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, (select Id from [Plugin] where [Code] = 'Scheduler' ))", false);
            // The same codes as earlier reappear here with CommandType 1, so each code and type
            // pair is inserted only once.
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select Id from [Plugin] where [Code] = 'Scheduler' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, (select Id from [Plugin] where [Code] = 'Scheduler' ))", false);
        }
    }
}
