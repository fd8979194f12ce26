/*
 * Adds six command rows for the Gantt plugin to the Command table as the step to version 6.5.0.12.
 * Each insert finds PluginId with a subquery on the plugin code 'Gantt', so the rows attach to
 * that plugin's Id in whichever database runs the migration. If no such plugin row exists, the
 * subquery yields NULL. Four rows use CommandType 0 and two use CommandType 1.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Migrations
{
    public class GanttPluginMigration65011To65012:IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public GanttPluginMigration65011To65012(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6, 5, 0, 12);
        public void Execute()
        {
            executeRawSqlService.Execute(
                "INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, " +
                "(select Id from [Plugin] where [Code] = 'Gantt' ))", false);

            executeRawSqlService.Execute(
                "INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 0, " +
                "(select Id from [Plugin] where [Code] = 'Gantt' ))", false);

            executeRawSqlService.Execute(
                "INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, " +
                "(select Id from [Plugin] where [Code] = 'Gantt' ))", false);

            executeRawSqlService.Execute(
                "INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, " +
                "(select Id from [Plugin] where [Code] = 'Gantt' ))", false);

            // onRowSelected and onRefresh are inserted a second time under CommandType 1, so each
            // of these two codes ends up with one row per type.
            executeRawSqlService.Execute(
                "INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, " +
                "(select Id from [Plugin] where [Code] = 'Gantt' ))", false);

            executeRawSqlService.Execute(
                "INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, " +
                "(select Id from [Plugin] where [Code] = 'Gantt' ))", false);
        }
    }
}
