using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Gantt.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Gantt.ViewModels
{
    public class AssignmentViewModel : AssignmentDto
    {
        /// <summary>
        /// Fills the assignment from one data source row using the column names set in the
        /// configuration; a blank column name leaves that field at its default.
        /// </summary>
        public override void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            // Anything other than a GanttConfiguration leaves the view model empty instead of
            // throwing.
            var tmp = configurationBase as GanttConfiguration;
            if (tmp == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(tmp.AssignmentsDatasource.AssignmentIdColumnName))
            {
                this.Id = row[tmp.AssignmentsDatasource.AssignmentIdColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(tmp.AssignmentsDatasource.ResourceIdColumnName))
            {
                this.ResourceId = row[tmp.AssignmentsDatasource.ResourceIdColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(tmp.AssignmentsDatasource.TaskIdColumnName))
            {
                this.TaskId = row[tmp.AssignmentsDatasource.TaskIdColumnName].ToString();
            }

            if (!string.IsNullOrEmpty(tmp.AssignmentsDatasource.UnitsColumnName))
            {
                // Units that do not parse become 0, since TryParse sets the out value to zero when
                // it fails.
                decimal.TryParse(row[tmp.AssignmentsDatasource.UnitsColumnName].ToString(), out var units);
                this.Units = units;
            }
        }
    }
}
