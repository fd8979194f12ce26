/*
 * Fills an assignment from one data row, reading the id, resource id, task id and units from the
 * column names set in the Gantt configuration's assignments data source.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Gantt.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Gantt.ViewModels
{
    public class AssignmentViewModel : AssignmentDto
    {
        /// <summary>
        /// If the configuration is not a GanttConfiguration, nothing is set. A column name left
        /// empty leaves that property at its default.
        /// </summary>
        public override void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            var config = configurationBase as GanttConfiguration;
            if (config == null)
            {
                return;
            }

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
                // If units fail to parse, they become 0; for example, "abc" or an empty value
                // gives Units = 0. Parsing uses the current culture.
                decimal.TryParse(row[config.AssignmentsDatasource.UnitsColumnName].ToString(), out var units);
                this.Units = units;
            }
        }
    }
}
