/*
 * Fills a Gantt task from one data row, using the column names in the configuration's tasks data
 * source. Each field is set only when its column name is configured and the row value is not
 * DBNull. Every task comes out expanded and carries its full row in Data.
 */
using System;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Gantt.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Gantt.ViewModels
{
    public class TaskViewModel : TaskDto
    {
        public override void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            var config = configurationBase as GanttConfiguration;
            if (config == null)
            {
                return;
            }

            // Skipping DBNull values leaves the property at its default instead of setting it to
            // an empty string.
            if (!string.IsNullOrEmpty(config.TasksDatasource.TaskIdColumnName) &&
                row[config.TasksDatasource.TaskIdColumnName] != DBNull.Value)
            {
                this.Id = row[config.TasksDatasource.TaskIdColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(config.TasksDatasource.TaskOrderIdColumnName) &&
                row[config.TasksDatasource.TaskOrderIdColumnName] != DBNull.Value)
            {
                // If the order fails to parse, OrderId becomes 0.
                int.TryParse(row[config.TasksDatasource.TaskOrderIdColumnName].ToString(), out var order);
                this.OrderId = order;
            }

            if (!string.IsNullOrEmpty(config.TasksDatasource.TaskParentIdColumnName) &&
                row[config.TasksDatasource.TaskParentIdColumnName] != DBNull.Value)
            {
                var parentId = row[config.TasksDatasource.TaskParentIdColumnName].ToString();

                // An empty parent id leaves ParentId unset, so that task stays at the top level.
                if (!string.IsNullOrEmpty(parentId))
                {
                    this.ParentId = parentId;
                }
            }

            if (!string.IsNullOrEmpty(config.TasksDatasource.TaskStartColumnName) &&
                row[config.TasksDatasource.TaskStartColumnName] != DBNull.Value)
            {
                // If a date fails to parse, it becomes DateTime.MinValue. Parsing uses the current
                // culture's date format.
                DateTime.TryParse(row[config.TasksDatasource.TaskStartColumnName].ToString(), out var start);
                this.Start = start;
            }

            if (!string.IsNullOrEmpty(config.TasksDatasource.TaskEndColumnName) &&
                row[config.TasksDatasource.TaskEndColumnName] != DBNull.Value)
            {
                DateTime.TryParse(row[config.TasksDatasource.TaskEndColumnName].ToString(), out var end);
                this.End = end;
            }

            if (!string.IsNullOrEmpty(config.TasksDatasource.TaskTitleColumnName) &&
                row[config.TasksDatasource.TaskTitleColumnName] != DBNull.Value)
            {
                this.Title = row[config.TasksDatasource.TaskTitleColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(config.TasksDatasource.TaskPercentCompleteColumnName) &&
                row[config.TasksDatasource.TaskPercentCompleteColumnName] != DBNull.Value &&
                row[config.TasksDatasource.TaskPercentCompleteColumnName] != DBNull.Value)
            {
                decimal.TryParse(row[config.TasksDatasource.TaskPercentCompleteColumnName].ToString(),
                    out var dbPercentage
                );
                // The source holds a percentage from 0 to 100, which is scaled to a fraction: 75
                // becomes 0.75. A value that fails to parse becomes 0.
                this.PercentComplete = dbPercentage * 0.01m;
            }

            if (!string.IsNullOrEmpty(config.TasksDatasource.TaskSumaryColumnName) &&
                row[config.TasksDatasource.TaskSumaryColumnName] != DBNull.Value)
            {
                var summaryString = row[config.TasksDatasource.TaskSumaryColumnName].ToString();
                // The check is case-insensitive for "true" and also accepts "1"; for example,
                // "TRUE" or "1" marks a summary task. Any other value leaves Summary at its
                // default rather than setting it to false.
                if (summaryString.ToLower() == "true" || summaryString == "1")
                {
                    this.Summary = true;
                }
            }

            // Every task is marked as expanded, regardless of the row's contents.
            this.Expanded = true;
            this.Data = row;
        }
    }
}
