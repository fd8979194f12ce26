/*
 * Fills a task from one result row using the column names in the scheduler configuration, skipping
 * a field when its column name is blank or its cell is DBNull, and keeps the whole row in Data.
 */
using System;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Scheduler.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.ViewModels
{
	public class TaskViewModel : TaskDto
	{
		public override void Create(PluginConfigurationBase configurationBase, RowDto row)
		{
			var config = configurationBase as SchedulerConfiguration;
			if (config == null)
				return;

			if (!string.IsNullOrEmpty(config.TasksDatasource.TaskIdColumnName) && row[config.TasksDatasource.TaskIdColumnName] != DBNull.Value)
			{
				this.Id = row[config.TasksDatasource.TaskIdColumnName].ToString();
			}

			if (!string.IsNullOrEmpty(config.TasksDatasource.TaskStartColumnName) && row[config.TasksDatasource.TaskStartColumnName] != DBNull.Value)
			{
				// A non-null cell that fails to parse still sets Start, to DateTime.MinValue,
				// which the tasks service then filters out.
				DateTime.TryParse(row[config.TasksDatasource.TaskStartColumnName].ToString(), out var taskStart);
				this.Start = taskStart;
			}

			if (!string.IsNullOrEmpty(config.TasksDatasource.TaskEndColumnName) && row[config.TasksDatasource.TaskEndColumnName] != DBNull.Value)
			{
				DateTime.TryParse(row[config.TasksDatasource.TaskEndColumnName].ToString(), out var taskEnd);
				this.End = taskEnd;
			}

			if (!string.IsNullOrEmpty(config.TasksDatasource.TaskTitleColumnName) && row[config.TasksDatasource.TaskTitleColumnName] != DBNull.Value)
			{
				this.Title = row[config.TasksDatasource.TaskTitleColumnName].ToString();
			}

			// Data is set even when every column above is skipped, but not when the configuration
			// is of another type.
			this.Data = row;
		}
	}
}
