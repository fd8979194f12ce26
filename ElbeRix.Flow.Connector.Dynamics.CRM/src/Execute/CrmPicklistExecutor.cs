/*
 * Reads the option set of a single picklist attribute from the CRM metadata service and returns it
 * as a DataTable with one row per option.
 */
using System.Data;
using System.Linq;
using ElbeRix.Flow.Connector.Dynamics.CRM.MetadataService;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

namespace ElbeRix.Flow.Connector.Dynamics.CRM.Execute {
    class CrmPicklistExecutor {
        public static DataTable ExecutePickList(MetadataService.MetadataService crmService, CrmTaskConfig taskConfig) {
            // With no attribute configured there is nothing to look up, so an empty table with no
            // columns is returned and no request is sent.
            if (!taskConfig.OparationAttributes.Any()) {
                return new DataTable();
            }

            // Only the first configured attribute is used and any others are ignored. The cast
            // below throws if the returned metadata is not a picklist.
            var retrieveAttributeRequest = new RetrieveAttributeRequest {
                EntityLogicalName = taskConfig.EntityName, LogicalName = taskConfig.OparationAttributes.First().Name
            };
            var retrieveAttributeResponse = (RetrieveAttributeResponse)crmService.Execute(retrieveAttributeRequest);
            var retrievePicklistAttributeMetadata = (PicklistAttributeMetadata)retrieveAttributeResponse.AttributeMetadata;
            return ConvertPicklistToDatatable(taskConfig, retrievePicklistAttributeMetadata);
        }

        static DataTable ConvertPicklistToDatatable(CrmTaskConfig taskConfig, PicklistAttributeMetadata attribute) {
            var dataTable = new DataTable();
            taskConfig.ResponseColumns().ForEach(c => dataTable.Columns.Add(c));
            if (attribute == null) {
                return dataTable;
            }
            foreach (var o in attribute.Options) {
                var row = dataTable.NewRow();
                // Cells are written by position, so ResponseColumns must give at least two
                // columns: the first receives the option value and the second its user-locale
                // label.
                row[0] = o.Value.formattedvalue;
                row[1] = o.Label.UserLocLabel.Label;
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }
    }
}
