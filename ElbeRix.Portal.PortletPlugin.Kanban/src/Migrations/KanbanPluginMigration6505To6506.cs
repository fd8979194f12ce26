/*
 * Rewrites every Kanban portlet's stored configuration by reading it into KanbanConfiguration and
 * serializing it again, so the saved JSON holds only the properties that class declares. Each
 * portlet is written with its own UPDATE.
 */
using System;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.Kanban.Configuration;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Migrations
{
    public class KanbanPluginMigration6505To6506 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortletPropertyService portletPropertyService;

        public Version MigrationVersion => new Version(6, 5, 0, 6);

        public KanbanPluginMigration6505To6506(IExecuteRawSqlService executeRawSqlService, IPortletPropertyService portletPropertyService)
        {
            this.executeRawSqlService = executeRawSqlService;
            this.portletPropertyService = portletPropertyService;
        }
        
        public void Execute()
        {
            // Get configurations
            portletPropertyService.GetPortletsConfigurations("Kanban").ForEach(cfg =>
            {
                var kanbanConfiguration = JsonSerializer.DeserializeFromString<KanbanConfiguration>(cfg.Value);
                // Single quotes are doubled so the JSON stays inside the SQL string literal, and
                // cfg.Key supplies the portlet Id.
                var sql = $"UPDATE Portlet SET Configuration='{JsonSerializer.SerializeToString(kanbanConfiguration).Replace("'", "''")}' WHERE Id = {cfg.Key}";
                executeRawSqlService.Execute(sql, false);
            });
        }
    }
}
