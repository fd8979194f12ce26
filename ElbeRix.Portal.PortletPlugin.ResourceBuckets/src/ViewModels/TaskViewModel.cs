/*
 * Builds a task from a row of the tasks data source using the configured column names, and adds
 * fields for visibility, weight, status and assignment id. The id column is always read. Title,
 * description, status, start and end are read only when their column names are set. Start and end
 * are also skipped when the value is DBNull.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;
using System;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.ViewModels
{
    public class TaskViewModel : TaskDto
    {
        /// <summary>
        /// Defaults to true, so tasks built from rows are shown. Only the filler tasks from
        /// ResourceBucketsHelper.BuildEmptyTask set it to false.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        public decimal weight { get; set; }
        public string Status { get; set; }
        public string AssignmentId { get; set; }
        public override void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            if (configurationBase is ResourceBucketsConfiguration configuration)
            {
                Id = row[configuration.TasksDatasource.TaskIdColumnName].ToString();
                if (!string.IsNullOrEmpty(configuration.TasksDatasource.TaskTitleColumnName))
                    Title = row[configuration.TasksDatasource.TaskTitleColumnName].ToString();
                if (!string.IsNullOrEmpty(configuration.TasksDatasource.TaskDecriptionColumnName))
                    Description = row[configuration.TasksDatasource.TaskDecriptionColumnName].ToString();
                if (!string.IsNullOrEmpty(configuration.TasksDatasource.StatusColumnName))
                    Status = row[configuration.TasksDatasource.StatusColumnName].ToString();

                if (!string.IsNullOrEmpty(configuration.TasksDatasource.TaskStartColumnName)
                     && row[configuration.TasksDatasource.TaskStartColumnName] != System.DBNull.Value)
                {
                    // When the text cannot be parsed, TryParse leaves DateTime.MinValue, and that
                    // value is still assigned to Start. End works the same way below.
                    DateTime.TryParse(row[configuration.TasksDatasource.TaskStartColumnName].ToString(), out DateTime taskStart);
                    Start = taskStart;
                }
                if (!string.IsNullOrEmpty(configuration.TasksDatasource.TaskEndColumnName)
                     && row[configuration.TasksDatasource.TaskEndColumnName] != System.DBNull.Value)
                {
                    DateTime.TryParse(row[configuration.TasksDatasource.TaskEndColumnName].ToString(), out DateTime taskEnd);
                    End = taskEnd;
                }

            }

            // The whole row is kept even when the configuration type does not match. Columns not
            // mapped above stay reachable through Data.
            Data = row;
        }
    }
}
