/*
 * Fills an assignment from a relation data-source row, using the column names set in the plugin
 * configuration. Any other configuration type leaves the object untouched.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Portlets.VisualPlanning;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;
using System;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.ViewModels
{
    public class AssignmentViewModel : AssignmentDto
    {
        public override void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            if (!(configurationBase is ResourceBucketsConfiguration configuration))
                return;

            // The resource, task and assignment id columns are read with the indexer and are
            // required. Only the units column is allowed to be missing.
            ResourceId = row[configuration.RelationDatasource.ResourceIdColumnName].ToString();
            TaskId = row[configuration.RelationDatasource.TaskIdColumnName].ToString();
            // Units falls back to zero when the column is absent, null, DBNull, empty or not a
            // decimal under the current culture. For example, "2.5" gives 2.5 and "abc" gives 0.
            if (row.TryGetValue(configuration.RelationDatasource.UnitsColumnName, out object units)
                     && units != null
                     && row[configuration.RelationDatasource.UnitsColumnName] != System.DBNull.Value
                     && !string.IsNullOrEmpty(units.ToString())
                     && decimal.TryParse(units.ToString(), out _))
                Units = Convert.ToDecimal(units.ToString());
            else
                Units = decimal.Zero;

            Id = row[configuration.RelationDatasource.AssignmentIdColumnName].ToString();
        }
    }
}
