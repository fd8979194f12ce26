/*
 * Fills a resource from a row of the resources data source, using the configured column names.
 * Other configuration types leave it unset.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.ViewModels
{
    public class ResourceViewModel : ResourceDto
    {
        public override void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            if (configurationBase is ResourceBucketsConfiguration configuration)
            {
                Id = row[configuration.ResourcesDatasource.ResourceIdColumnName].ToString();
                // An empty description column name leaves Title unset instead of attempting a row
                // lookup. The id column, by contrast, is always read.
                if (!string.IsNullOrEmpty(configuration.ResourcesDatasource.ResourceDecriptionColumnName))
                    Title = row[configuration.ResourcesDatasource.ResourceDecriptionColumnName].ToString();
            }
        }
    }
}
