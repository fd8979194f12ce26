/*
 * Fills a dependency from one data row, using the column names in the Gantt configuration's
 * dependencies data source, and keeps the whole row for later use.
 */
using System;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Gantt.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Gantt.ViewModels
{
    public class DependencyViewModel : DependencyDto
    {
        /// <summary>
        /// Each field is read only when its column name is configured; otherwise it keeps its
        /// default.
        /// </summary>
        public override void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            var config = configurationBase as GanttConfiguration;
            if (config == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(config.DependenciesDatasource.DependencyIdColumnName))
            {
                this.Id = row[config.DependenciesDatasource.DependencyIdColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(config.DependenciesDatasource.TypeColumnName))
            {
                // If the type fails to parse, it becomes 0; for example, "x" gives Type = 0.
                int.TryParse(row[config.DependenciesDatasource.TypeColumnName].ToString(), out var type);
                this.Type = type;
            }

            if (!string.IsNullOrEmpty(config.DependenciesDatasource.SuccessorIdColumnName))
            {
                this.SuccessorId = row[config.DependenciesDatasource.SuccessorIdColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(config.DependenciesDatasource.PredecessorIdColumnName))
            {
                this.PredecessorId = row[config.DependenciesDatasource.PredecessorIdColumnName].ToString();
            }

            // The whole row is stored in Data, including columns not mapped above.
            this.Data = row;
        }
    }
}
