/*
 * Fills a resource's id and title from one data row, using the column names in the Gantt
 * configuration's resources data source.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Gantt.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Gantt.ViewModels
{
    public class ResourceViewModel : ResourceDto
    {
        public ResourceViewModel()
        {
            // Title starts as an empty string, so a resource with no title column configured never
            // has a null title.
            this.Title = string.Empty;
        }

        /// <summary>
        /// If the configuration is not a GanttConfiguration, only the empty title remains.
        /// </summary>
        public override void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            var config = configurationBase as GanttConfiguration;
            if (config == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(config.ResourcesDatasource.ResourceIdColumnName))
            {
                this.Id = row[config.ResourcesDatasource.ResourceIdColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(config.ResourcesDatasource.ResourceTitleColumnName))
            {
                this.Title = row[config.ResourcesDatasource.ResourceTitleColumnName].ToString();
            }
        }
    }
}
