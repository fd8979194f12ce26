using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;
using NServiceKit.Text;
using System;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Migrations
{
    public class ResourceBucketsPluginMigration6508To6509 : IMigration
    {
        public Version MigrationVersion => new Version(6, 5, 0, 9);

        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortletPropertyService portletPropertyService;

        public ResourceBucketsPluginMigration6508To6509(IExecuteRawSqlService executeRawSqlService,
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
                // Any member now on the type but absent from the stored JSON is written out with
                // its default, such as an empty CustomFlows list or a BucketMinHeight of 55.
                var cfgobj = JsonSerializer.DeserializeFromString<ResourceBucketsConfiguration>(cfg.Value);

                // The serialized JSON is wrapped in single quotes, so its own single quotes are
                // doubled first.
                var updcmd = $"UPDATE Portlet SET Configuration='{JsonSerializer.SerializeToString(cfgobj).Replace("'", "''")}' WHERE Id = {cfg.Key}";
                executeRawSqlService.Execute(updcmd);
            });

        }

    }
}
