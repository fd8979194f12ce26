/*
 * Parses the FetchXML result string returned by ExecuteFetch and turns each result element into a
 * DataTable row, with the columns taken from the task config.
 */
using System.Collections;
using System.Data;
using System.Xml;
using ElbeRix.Flow.Connector.Dynamics.CRM.CrmService;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

namespace ElbeRix.Flow.Connector.Dynamics.CRM.Execute {
    class CrmQueryResponseTranslator {
        public static DataTable TranslateFetchResponseToDataTable(ExecuteFetchResponse fetchResponse, CrmTaskConfig taskConfig) {
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(fetchResponse.FetchXmlResult);
            // The double-slash path matches result elements at any depth in the document.
            var resultList = xmlDocument.SelectNodes("//result");
            return ConvertXmlNodeListToDataTable(taskConfig, resultList);
        }

        static DataTable ConvertXmlNodeListToDataTable(CrmTaskConfig taskConfig, IEnumerable resultsList) {
            var dataTable = new DataTable();

            taskConfig.ResponseColumns().ForEach(c => dataTable.Columns.Add(c));

            foreach (XmlNode xmlNode in resultsList) {
                var row = dataTable.NewRow();
                foreach (var s in taskConfig.ResponseColumns()) {
                    // The indexer returns the first child element with exactly that name; when
                    // that element is missing, the cell stays DBNull.
                    var e = xmlNode[s];
                    if (e != null) {
                        row[s] = e.InnerText;
                    }
                }
                dataTable.Rows.Add(row);
                // A single-record query stops after the first row, so later result nodes add no
                // rows.
                if (taskConfig.Operation == CrmOperation.SingleRecordQuery) break;
            }
            return dataTable;
        }
    }
}
