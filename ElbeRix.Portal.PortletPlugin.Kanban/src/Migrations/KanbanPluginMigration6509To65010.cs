/*
 * Copies each Kanban portlet's card-level "Code" and "Tooltip" values into
 * CardConfiguration.TooltipConfiguration and stores the result. The JSON is read twice, because
 * the typed CardConfiguration has no such properties. JavaScriptSerializer gives a loose
 * dictionary that still exposes the two keys, while the typed KanbanConfiguration copy is the one
 * updated and written back. Portlets whose JSON is not an object, or has no object under
 * "CardConfiguration", are skipped and keep their stored value.
 */
using System;
using System.Web.Script.Serialization;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.Kanban.Configuration;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Migrations
{
    public class KanbanPluginMigration6509To65010 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortletPropertyService portletPropertyService;

        public Version MigrationVersion => new Version(6, 5, 0, 10);

        public KanbanPluginMigration6509To65010(
            IExecuteRawSqlService executeRawSqlService,
            IPortletPropertyService portletPropertyService
            )
        {
            this.executeRawSqlService = executeRawSqlService;
            this.portletPropertyService = portletPropertyService;
        }

        public void Execute()
        {
            // Get configurations
            portletPropertyService.GetPortletsConfigurations("Kanban").ForEach(cfg =>
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();

                var oldCfg = serializer.Deserialize<object>(cfg.Value) as System.Collections.Generic.Dictionary<string, object>;

                var kanbanConfiguration = JsonSerializer.DeserializeFromString<KanbanConfiguration>(cfg.Value);
                
                if (oldCfg == null)
                {
                    return;
                }
                // A missing "CardConfiguration" key or a non-object
                // value just skips this board.
                if (!oldCfg.TryGetValue("CardConfiguration", out var oldCardConfigurationValue) || !(oldCardConfigurationValue is System.Collections.Generic.Dictionary<string, object> oldCardConfiguration))
                {
                    return;
                }

                if (oldCardConfiguration.ContainsKey("Code"))
                {
                    // Guid.Parse throws on a value that is null or not a Guid, which ends the
                    // ForEach; portlets updated before that point stay updated.
                    kanbanConfiguration.CardConfiguration.TooltipConfiguration.Code = Guid.Parse(oldCardConfiguration["Code"]?.ToString());
                }

                if (oldCardConfiguration.ContainsKey("Tooltip"))
                {
                    kanbanConfiguration.CardConfiguration.TooltipConfiguration.Tooltip = oldCardConfiguration["Tooltip"]?.ToString();
                }
                
                var serialized = JsonSerializer.SerializeToString(kanbanConfiguration);
                // Quotes are doubled to keep the JSON inside the SQL literal. Portlets lacking
                // both keys are still rewritten in the typed shape.
                var sql = $"UPDATE Portlet SET Configuration='{serialized.Replace("'", "''")}' WHERE Id = {cfg.Key}";
                executeRawSqlService.Execute(sql, false);
            });
        }
    }
}
