/*
 * Fills an assignment from one result row, reading the Id, resource Id, task Id and units from the
 * columns named in the scheduler configuration.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Scheduler.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.ViewModels
{
	public class AssignmentViewModel : AssignmentDto
	{
		/// <summary>
		/// A configuration of another type leaves every field at its default; a blank column name
		/// skips just that field.
		/// </summary>
		public override void Create(PluginConfigurationBase configurationBase, RowDto row)
		{
			var config = configurationBase as SchedulerConfiguration;
			if (config == null)
				return;

			if (!string.IsNullOrEmpty(config.AssignmentsDatasource.AssignmentIdColumnName))
			{
				this.Id = row[config.AssignmentsDatasource.AssignmentIdColumnName].ToString();
			}

			if (!string.IsNullOrEmpty(config.AssignmentsDatasource.ResourceIdColumnName))
			{
				this.ResourceId = row[config.AssignmentsDatasource.ResourceIdColumnName].ToString();
			}

			if (!string.IsNullOrEmpty(config.AssignmentsDatasource.TaskIdColumnName))
			{
				this.TaskId = row[config.AssignmentsDatasource.TaskIdColumnName].ToString();
			}

			if (!string.IsNullOrEmpty(config.AssignmentsDatasource.UnitsColumnName))
			{
				// A units value that fails to parse, e.g. an empty cell, yields 0.
				decimal.TryParse(row[config.AssignmentsDatasource.UnitsColumnName].ToString(), out var units);
				this.Units = units;
			}
		}
	}
}
