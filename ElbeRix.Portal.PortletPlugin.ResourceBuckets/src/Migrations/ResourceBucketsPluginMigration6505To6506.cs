/*
 * Rewrites each portlet configuration that the property service returns for 'ResourceBuckets' by
 * reading its JSON into ResourceBucketsConfiguration and writing it back, so every row takes the
 * type's current shape. Members absent from the old JSON keep the defaults set by the
 * configuration constructors and initializers.
 */
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;
using NServiceKit.Text;
using System;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Migrations
{
    public class ResourceBucketsPluginMigration6505To6506 : IMigration
    {
        public Version MigrationVersion => new Version(6, 5, 0, 6);

        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortletPropertyService portletPropertyService;

        public ResourceBucketsPluginMigration6505To6506(IExecuteRawSqlService executeRawSqlService,
            IPortletPropertyService portletPropertyService)
        {
            this.executeRawSqlService = executeRawSqlService;
            this.portletPropertyService = portletPropertyService;
        }

        public void Execute()
        {
            var cfgrows = portletPropertyService.GetPortletsConfigurations("ResourceBuckets");
            cfgrows.ForEach(cfg =>
            {
                var cfgobj = JsonSerializer.DeserializeFromString<ResourceBucketsConfiguration>(cfg.Value);
                // Single quotes are doubled so the JSON fits inside the SQL string literal;
                // cfg.Key, the portlet Id, goes in unquoted.
                var updcmd = $"UPDATE Portlet SET Configuration='{JsonSerializer.SerializeToString(cfgobj).Replace("'", "''")}' WHERE Id = {cfg.Key}";
                executeRawSqlService.Execute(updcmd);
            });
            
        }

    }
}
