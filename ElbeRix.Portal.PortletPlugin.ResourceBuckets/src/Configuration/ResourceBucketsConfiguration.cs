/*
 * Is the root settings object for the plugin, built on PluginConfigurationBase, and is the type
 * the migrations parse stored portlet JSON into and serialize back out. The constructor gives all
 * nine sections a fresh instance, so a newly built configuration has no null section and each
 * section's own defaults apply.
 */
using ElbeRix.Portal.Interfaces.Configuration;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration
{
    public class ResourceBucketsConfiguration : PluginConfigurationBase
    {
        public TasksDatasource TasksDatasource { get; set; }
        public ResourcesDatasource ResourcesDatasource { get; set; }
        public RelationDatasource RelationDatasource { get; set; }

        public ColorRulesConfiguration ColorRulesConfiguration { get; set; }

        public ScopeConfiguration ScopeConfiguration { get; set; }
        public FlowConfiguration FlowConfiguration { get; set; }

        public IconsConfiguration IconsConfiguration { get; set; }
        public TooltipConfiguration TooltipConfiguration { get; set; }
        public CardConfiguration CardConfiguration { get; set; }
        public ResourceBucketsConfiguration()
        {
            /* Default datasource configuration */
            TasksDatasource = new TasksDatasource();
            ResourcesDatasource = new ResourcesDatasource();
            RelationDatasource = new RelationDatasource();
            
            // The scope, flow and card sections are created here as well, but CardConfiguration
            // still leaves its data rows null, so only those need null checks.
            ColorRulesConfiguration = new ColorRulesConfiguration();
            ScopeConfiguration = new ScopeConfiguration();
            FlowConfiguration = new FlowConfiguration();
            IconsConfiguration = new IconsConfiguration();
            TooltipConfiguration = new TooltipConfiguration();
            CardConfiguration = new CardConfiguration();
        }
    }
}
