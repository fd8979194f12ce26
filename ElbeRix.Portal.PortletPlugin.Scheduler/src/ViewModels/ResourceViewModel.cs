/*
 * Fills a resource's Id, title and group from the result-row columns named in the scheduler
 * configuration, skipping any field whose column name is blank.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Scheduler.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.ViewModels
{
	public class ResourceViewModel : ResourceDto
	{
		public ResourceViewModel()
		{
			// Title starts empty, so a resource without a configured title column still has a
			// non-null title.
			this.Title = string.Empty;
		}

		public override void Create(PluginConfigurationBase configurationBase, RowDto row)
		{
			// A configuration of another type returns with only the empty title set.
			var config = configurationBase as SchedulerConfiguration;
			if (config == null)
				return;

			if (!string.IsNullOrEmpty(config.ResourcesDatasource.ResourceIdColumnName))
			{
				this.Id = row[config.ResourcesDatasource.ResourceIdColumnName].ToString();
			}

			if (!string.IsNullOrEmpty(config.ResourcesDatasource.ResourceTitleColumnName))
			{
				this.Title = row[config.ResourcesDatasource.ResourceTitleColumnName].ToString();
			}

			if (!string.IsNullOrEmpty(config.ResourcesDatasource.ResourceGroupColumnName))
			{
				this.Group = row[config.ResourcesDatasource.ResourceGroupColumnName].ToString();
			}
		}
	}
}
