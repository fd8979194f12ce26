/*
 * Turns a Maximo query response into a DataTable of string columns, one row per returned record,
 * flattening nested record elements into underscore-joined column names and keeping only the
 * requested fields.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    public static class MaximoObjectServiceSOAPResponse
    {
        public static DataTable ToDataTable(XDocument responseDocument, IEnumerable<string> fieldNames)
        {
            // Descends through Envelope, Body, response and set by taking the first child at each
            // level; an empty level makes First throw InvalidOperationException.
            var root =
                responseDocument.Root.Elements().First().Elements().First()
                    .Elements().First();

            var dataTable = new DataTable();

            var names = fieldNames as string[] ?? fieldNames.ToArray();

            foreach (var name in names)
            {
                dataTable.Columns.Add(name, typeof(string));
            }

            foreach (var element in root.Elements())
            {
                var row = dataTable.NewRow();
                AddColumns(element, row, "", names);
                dataTable.Rows.Add(row);
            }

            return dataTable;
        }

        /// <summary>
        /// Recurses into child elements, prefixing names with their parents, so a leaf NAME inside
        /// METER lands in column METER_NAME. Leaves not among fieldNames are dropped, a repeated
        /// name keeps the last value, and unmatched columns stay DBNull.
        /// </summary>
        private static void AddColumns(XElement element, DataRow row, string parent, string[] fieldNames)
        {
            var pre = string.IsNullOrEmpty(parent) ? "" : parent + "_";
            foreach (var subelement in element.Elements())
            {
                if (subelement.HasElements) AddColumns(subelement, row, pre + subelement.Name.LocalName, fieldNames);
                else
                {
                    var val = pre + subelement.Name.LocalName;
                    if (fieldNames.Contains(val))
                    {
                        row[val] = subelement.Value;
                    }
                }
            }
        }

        public static Dictionary<string, object> ToDictionary(XDocument responseDocument)
        {
            return new Dictionary<string, object>();
        }
    }
}
