using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;
using NServiceKit.Text;
using System;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Migrations
{
    public class ResourceBucketsPluginMigration6506To6507 : IMigration
    {
        public Version MigrationVersion => new Version(6, 5, 0, 7);

        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortletPropertyService portletPropertyService;

        public ResourceBucketsPluginMigration6506To6507(IExecuteRawSqlService executeRawSqlService,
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
                // Deserializing fills sections missing from the old text with constructor
                // defaults, for example ScopeConfiguration with DayVolume 8 and DefaultMode
                // "Days", so the serialized output then contains them.
                var cfgobj = JsonSerializer.DeserializeFromString<ResourceBucketsConfiguration>(cfg.Value);

                // Doubling single quotes keeps the literal intact: a label like it's is written as
                // it''s.
                var updcmd = $"UPDATE Portlet SET Configuration='{JsonSerializer.SerializeToString(cfgobj).Replace("'", "''")}' WHERE Id = {cfg.Key}";
                executeRawSqlService.Execute(updcmd);
            });

        }

    }
}
