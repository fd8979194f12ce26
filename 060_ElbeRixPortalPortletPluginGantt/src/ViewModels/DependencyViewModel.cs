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
        /// Maps one row to a dependency; each field is read only when its column name is
        /// configured.
        /// </summary>
        public override void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            var tmp = configurationBase as GanttConfiguration;
            if (tmp == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(tmp.DependenciesDatasource.DependencyIdColumnName))
            {
                this.Id = row[tmp.DependenciesDatasource.DependencyIdColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(tmp.DependenciesDatasource.TypeColumnName))
            {
                // A type value that cannot be parsed falls back to 0.
                int.TryParse(row[tmp.DependenciesDatasource.TypeColumnName].ToString(), out var type);
                this.Type = type;
            }

            if (!string.IsNullOrEmpty(tmp.DependenciesDatasource.SuccessorIdColumnName))
            {
                this.SuccessorId = row[tmp.DependenciesDatasource.SuccessorIdColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(tmp.DependenciesDatasource.PredecessorIdColumnName))
            {
                this.PredecessorId = row[tmp.DependenciesDatasource.PredecessorIdColumnName].ToString();
            }

            // The raw row is kept so the client can read columns beyond the mapped ones.
            this.Data = row;
        }
    }
}
