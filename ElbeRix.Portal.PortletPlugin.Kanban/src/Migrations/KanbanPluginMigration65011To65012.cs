/*
 * Adds six rows to the Command table for the Kanban plugin: onRowSelected,
 * onGenericTreeNodeSelected, onRefresh and onFilter with CommandType 0, then onRowSelected and
 * onRefresh with CommandType 1. Each row's PluginId comes from a subquery on the Plugin row whose
 * Code is 'Kanban', the row that KanbanPluginPackage.Install inserts.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Migrations
{
    public class KanbanPluginMigration65011To65012 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public KanbanPluginMigration65011To65012(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6, 5, 0, 12);

        public void Execute()
        {
            // If no Plugin row has that code, the scalar subquery yields NULL as the PluginId
            // value for each inserted row.
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = 'Kanban' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 0, (select Id from [Plugin] where [Code] = 'Kanban' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select Id from [Plugin] where [Code] = 'Kanban' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, (select Id from [Plugin] where [Code] = 'Kanban' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select Id from [Plugin] where [Code] = 'Kanban' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, (select Id from [Plugin] where [Code] = 'Kanban' ))", false);
        }
    }
}
