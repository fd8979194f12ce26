/*
 * Re-saves each Gantt portlet's stored configuration by reading its JSON into GanttConfiguration
 * and writing the re-serialized JSON back with a raw UPDATE keyed by portlet id. Fields missing
 * from the stored JSON take the constructor defaults, such as Height 600. Properties that
 * GanttConfiguration does not declare are not written back.
 */
using NServiceKit.Text;
using System;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.Gantt.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Migrations
{
    public class GanttPluginMigration6505To6506:IMigration
    {
        public Version MigrationVersion => new Version(6, 5, 0, 6);

        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortletPropertyService portletPropertyService;

        public GanttPluginMigration6505To6506(IExecuteRawSqlService executeRawSqlService, IPortletPropertyService portletPropertyService)
        {
            this.executeRawSqlService = executeRawSqlService;
            this.portletPropertyService = portletPropertyService;
        }

        public void Execute()
        {
            var configs = portletPropertyService.GetPortletsConfigurations("Gantt");
            configs.ForEach(cfg => 
                {
                    var gCfg = JsonSerializer.DeserializeFromString<GanttConfiguration>(cfg.Value);
                    // Doubling single quotes keeps the JSON inside the SQL string literal.
                    var sql = $"UPDATE Portlet SET Configuration='{JsonSerializer.SerializeToString(gCfg)?.Replace("'", "''")}' WHERE Id = {cfg.Key}";
                    executeRawSqlService.Execute(sql, false);
                }
            );
        }
    }
}
