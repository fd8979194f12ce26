/*
 * Holds the settings of one SAP BAPI task and converts them to and from XML. The XElement
 * constructor takes the namespace and BAPI name from the root element's own name. It then reads
 * six sections: import parameters, import structures, export structures, input tables, output
 * tables and a node path. AsXElement writes the same layout back, so a configuration can be saved
 * and parsed again. Export structures and output tables are DataTables stored as XML text inside
 * their elements. Input tables are handled by the nested InputTable class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.SAP
{
    public class SAPConnectorTaskConfiguration
    {
        #region XML Document elements and attributes

        // attribute
        private const string IS_REVERSIBLE_ATTR = "isReversible";
        // element
        private const string IMPORT_PARAMETERS_EL = "importParameters";
        // element
        private const string PARAMETER_ATTR = "parameter";
        // attribute
        private const string NAME_ATTR = "name";
        // attribute
        private const string VALUE_ATTR = "value";
        // element
        private const string IMPORT_STRUCTURE_EL = "importStructure";
        // element
        private const string STRUCTURE_EL = "structure";
        // element
        private const string ATTRIBUTES_EL = "attributes";
        // element
        private const string ATTRIBUTE_EL = "attribute";
        // element
        private const string EXPORT_STRUCTURES_EL = "exportStructures";
        // element
        private const string EXPORT_STRUCTURE_EL = "exportStructure";
        // element
        private const string INPUT_TABLES_EL = "inputTables";
        // element
        private const string TABLE_EL = "table";
        // element
        private const string COLUMNS_EL = "columns";
        // element
        private const string COLUMN_EL = "column";
        // attribute
        private const string ITERATOR_PATH_ATTR = "iteratorPath";
        // element
        private const string OUTPUT_TABLES_EL = "outputTables";
        // element
        private const string OUTPUT_TABLE_EL = "outputTable";
        // element
        private const string NODE_FULL_PATH_EL = "nodeFullPath";
        // attribute
        private const string PATH_ATTR = "path";

        #endregion

        #region Constructors

        public SAPConnectorTaskConfiguration()
        {
        }

        /// <summary>
        /// Child elements are looked up as Namespace plus local name, while attributes are looked
        /// up without a namespace. Entries that fail the filters below are skipped silently rather
        /// than reported.
        /// </summary>
        public SAPConnectorTaskConfiguration(XElement configurationEl)
        {
            // This must be set first because every Element lookup below prefixes it, and the
            // string converts implicitly to XNamespace.
            Namespace = configurationEl.Name.NamespaceName;
            BapiName = configurationEl.Name.LocalName;

            // Every collection starts empty, so a missing section leaves an empty collection
            // rather than null, and AsXElement can enumerate all of them.
            ImportParams = new Dictionary<string, string>();
            ImportStructs = new Dictionary<string, Dictionary<string, string>>();
            ExportStructures = new List<DataTable>();
            InputTables = new Dictionary<string, InputTable>();
            OutputTables = new List<DataTable>();

            XAttribute isReversibleAttribute = configurationEl.Attribute(IS_REVERSIBLE_ATTR);
            // A missing attribute means false, while a present value other than "true" or "false"
            // in any letter case makes bool.Parse throw FormatException.
            IsReversible = isReversibleAttribute != null && bool.Parse(isReversibleAttribute.Value);

            var importParamsEl = configurationEl.Element(Namespace + IMPORT_PARAMETERS_EL);
            if (importParamsEl != null)
            {
                // Parameters lacking a name or value attribute are ignored, and a repeated name
                // makes Dictionary.Add throw ArgumentException.
                foreach (var paramEl in importParamsEl.Elements(Namespace + PARAMETER_ATTR)
                    .Where(el => el.HasAttributes && null != el.Attribute(NAME_ATTR) && null != el.Attribute(VALUE_ATTR)))
                {
                    ImportParams.Add(paramEl.Attribute(NAME_ATTR).Value, paramEl.Attribute(VALUE_ATTR).Value);
                }
            }

            var importStructsEl = configurationEl.Element(Namespace + IMPORT_STRUCTURE_EL);
            if (importStructsEl != null)
            {
                // A structure is kept only if it has a name and an attributes child. Its
                // name/value pairs become the inner dictionary, where duplicate attribute names
                // make ToDictionary throw and duplicate structure names make Add throw.
                foreach (var structEl in importStructsEl.Elements(Namespace + STRUCTURE_EL)
                    .Where(el => el.HasAttributes && null != el.Attribute(NAME_ATTR) && el.HasElements && null != el.Element(Namespace + ATTRIBUTES_EL)))
                {
                    ImportStructs.Add(structEl.Attribute(NAME_ATTR).Value,
                        structEl.Element(Namespace + ATTRIBUTES_EL).Elements(Namespace + ATTRIBUTE_EL)
                            .Where(el => el.HasAttributes && null != el.Attribute(NAME_ATTR) && null != el.Attribute(VALUE_ATTR))
                            .ToDictionary(el => el.Attribute(NAME_ATTR).Value, el => el.Attribute(VALUE_ATTR).Value));
                }
            }

            var exportParamsEl = configurationEl.Element(Namespace + EXPORT_STRUCTURES_EL);
            if (null != exportParamsEl)
            {
                // Each element's text is a serialized DataTable; AsXElement wraps it in CDATA, and
                // Value returns that text unchanged. Blank entries are dropped, and the result
                // replaces the empty list set above.
                ExportStructures = exportParamsEl.Elements(Namespace + EXPORT_STRUCTURE_EL)
                    .Where(el => !string.IsNullOrWhiteSpace(el.Value))
                    .Select(el =>
                    {
                        DataTable dt = new DataTable();
                        using (var reader = new System.IO.StringReader(el.Value))
                        {
                            // The inline schema that AsXElement writes is what defines the table's
                            // columns when it is read back here.
                            dt.ReadXml(reader);
                        }
                        return dt;
                    })
                    .ToList();
            }

            var inputTablesEl = configurationEl.Element(Namespace + INPUT_TABLES_EL);
            if (null != inputTablesEl)
            {
                // A table needs a name and a columns child to be kept. Repeated table names make
                // Add throw.
                foreach (var tableEl in inputTablesEl.Elements(Namespace + TABLE_EL)
                    .Where(el => el.HasAttributes && null != el.Attribute(NAME_ATTR) && el.HasElements && null != el.Element(Namespace + COLUMNS_EL)))
                {
                    InputTables.Add(tableEl.Attribute(NAME_ATTR).Value, new InputTable(tableEl));
                }
            }

            var outputTablesEl = configurationEl.Element(Namespace + OUTPUT_TABLES_EL);
            if (null != outputTablesEl)
            {
                // Parsed the same way as export structures, including the dropping of blank
                // entries.
                OutputTables = outputTablesEl.Elements(Namespace + OUTPUT_TABLE_EL)
                    .Where(el => !string.IsNullOrWhiteSpace(el.Value))
                    .Select(el =>
                    {
                        DataTable dt = new DataTable();
                        using (var reader = new System.IO.StringReader(el.Value))
                        {
                            dt.ReadXml(reader);
                        }
                        return dt;
                    })
                    .ToList();
            }

            var fullPath = configurationEl.Element(Namespace + NODE_FULL_PATH_EL);
            // When the element or its path attribute is missing, BapiFullPath stays null, and
            // AsXElement then leaves nodeFullPath out.
            if (null != fullPath && fullPath.HasAttributes && null != fullPath.Attribute(PATH_ATTR))
            {
                BapiFullPath = fullPath.Attribute(PATH_ATTR).Value;
            }
        }

        /// <summary>
        /// The collections are stored by reference, so later changes the caller makes to them show
        /// up here. Passing null for any of them makes AsXElement throw when it enumerates that
        /// collection.
        /// </summary>
        public SAPConnectorTaskConfiguration(XNamespace ns, bool isReversible, string bapiName,
            string bapiFullPath, Dictionary<string, string> importParamDict,
            Dictionary<string, Dictionary<string, string>> importStructDict,
            List<DataTable> exportParams, Dictionary<string, InputTable> inputTables, List<DataTable> outputTables)
        {
            Namespace = ns;
            IsReversible = isReversible;
            BapiName = bapiName;
            BapiFullPath = bapiFullPath;

            ImportParams = importParamDict;
            ImportStructs = importStructDict;
            ExportStructures = exportParams;
            InputTables = inputTables;
            OutputTables = outputTables;
        }

        #endregion

        #region Properties

        public XNamespace Namespace { get; set; }

        public string BapiName { get; set; }

        /// <summary>
        /// Only the constructors assign these collections, but callers can still change their
        /// contents through the returned references.
        /// </summary>
        public Dictionary<string, string> ImportParams { get; private set; }
        public Dictionary<string, Dictionary<string, string>> ImportStructs { get; private set; }
        public List<DataTable> ExportStructures { get; private set; }
        public Dictionary<string, InputTable> InputTables { get; private set; }
        public List<DataTable> OutputTables { get; private set; }

        public string BapiFullPath { get; set; }

        public bool IsReversible { get; private set; }

        #endregion

        /// <summary>
        /// Produces the root element with attribute isReversible followed by importParameters,
        /// importStructure, exportStructures, inputTables, outputTables and, when set,
        /// nodeFullPath. Empty sections are still written as empty elements, and the XElement
        /// constructor accepts them.
        /// </summary>
        public XElement AsXElement()
        {
            XElement outputTablesEl = new XElement(Namespace + OUTPUT_TABLES_EL);
            foreach (var outputTable in OutputTables)
            {
                StringWriter sw = new StringWriter();
                // WriteSchema embeds the column definitions that ReadXml needs to rebuild the
                // table. DataTable.WriteXml throws if the table has no TableName.
                outputTable.WriteXml(sw, XmlWriteMode.WriteSchema, false);
                outputTablesEl.Add(
                    new XElement(Namespace + OUTPUT_TABLE_EL, new XCData(sw.ToString())));
            }

            XElement exportStructuresEl = new XElement(Namespace + EXPORT_STRUCTURES_EL);
            foreach (var exportStruct in ExportStructures)
            {
                var sw = new StringWriter();
                exportStruct.WriteXml(sw, XmlWriteMode.WriteSchema, false);
                exportStructuresEl.Add(new XElement(Namespace + EXPORT_STRUCTURE_EL, new XCData(sw.ToString())));
            }

            // The bool attribute is written as "true" or "false", which bool.Parse reads back.
            return new XElement(Namespace + BapiName,
                new XAttribute(IS_REVERSIBLE_ATTR, IsReversible),
                new XElement(Namespace + IMPORT_PARAMETERS_EL, ImportParams.Select(p => new XElement(Namespace + PARAMETER_ATTR,
                                        new XAttribute(NAME_ATTR, p.Key), new XAttribute(VALUE_ATTR, p.Value)))),
                new XElement(Namespace + IMPORT_STRUCTURE_EL,
                    ImportStructs.Select(s => new XElement(Namespace + STRUCTURE_EL,
                        new XAttribute(NAME_ATTR, s.Key), new XElement(Namespace + ATTRIBUTES_EL,
                        s.Value.Select(a => new XElement(Namespace + ATTRIBUTE_EL, new XAttribute(NAME_ATTR, a.Key), new XAttribute(VALUE_ATTR, a.Value))))))),
                exportStructuresEl,
                new XElement(Namespace + INPUT_TABLES_EL, InputTables.Select(s => s.Value.ToXElement())), outputTablesEl,
                null != BapiFullPath ? new XElement(Namespace + NODE_FULL_PATH_EL, new XAttribute(PATH_ATTR, BapiFullPath)) : null
                );
        }

        /// <summary>
        /// Describes one input table: its name, a column-to-value map and an optional iterator
        /// path.
        /// </summary>
        public class InputTable
        {
            private readonly IDictionary<string, string> propertyValues;

            public InputTable(XNamespace ns, string tableName, IDictionary<string, string> propertyValues, string iteratorPath)
            {
                Namespace = ns;
                TableName = tableName;
                this.propertyValues = propertyValues;
                this.IteratorPath = iteratorPath;
            }

            /// <summary>
            /// Parses a table element. The outer constructor filters out elements without a name
            /// before calling this, so the throw below only fires for direct callers.
            /// </summary>
            public InputTable(XElement tableEl)
            {
                // The namespace comes from the table element itself and qualifies the columns
                // lookup below.
                this.Namespace = tableEl.Name.NamespaceName;

                if (null == tableEl.Attribute(NAME_ATTR))
                {
                    throw new ArgumentException($"The attribute '{NAME_ATTR}' is missing");
                }

                this.TableName = tableEl.Attribute(NAME_ATTR).Value;

                var iteratorPathAttr = tableEl.Attribute(ITERATOR_PATH_ATTR);
                // A blank or whitespace-only iteratorPath becomes null, so ToXElement drops the
                // attribute. For example, iteratorPath=" " reads back as absent.
                this.IteratorPath = null != iteratorPathAttr ? (!string.IsNullOrWhiteSpace(iteratorPathAttr.Value) ? iteratorPathAttr.Value : null) : null;

                var columnsEl = tableEl.Element(Namespace + COLUMNS_EL);
                // propertyValues stays null when there is no columns child. The outer constructor
                // only passes elements that have one.
                if (null != columnsEl)
                {
                    // Columns lacking a name or value are skipped, and duplicate column names make
                    // ToDictionary throw.
                    propertyValues = columnsEl.Elements(Namespace + COLUMN_EL)
                        .Where(el => el.HasAttributes && null != el.Attribute(NAME_ATTR) && null != el.Attribute(VALUE_ATTR))
                        .ToDictionary(el => el.Attribute(NAME_ATTR).Value, el => el.Attribute(VALUE_ATTR).Value);
                }
            }

            public XElement ToXElement()
            {
                // The null passed when IteratorPath is unset is ignored by XElement, so the
                // attribute is simply left out.
                return new XElement(Namespace + TABLE_EL,
                    new XAttribute(NAME_ATTR, TableName), null != IteratorPath ? new XAttribute(ITERATOR_PATH_ATTR, IteratorPath) : null,
                    new XElement(Namespace + COLUMNS_EL, propertyValues.Select(pair => new XElement(Namespace + COLUMN_EL,
                                new XAttribute(NAME_ATTR, pair.Key), new XAttribute(VALUE_ATTR, pair.Value))))
                    );
            }

            public XNamespace Namespace { get; private set; }

            public string TableName { get; private set; }

            /// <summary>
            /// Each read wraps the current dictionary in a new read-only view. The view reflects
            /// later changes to the underlying dictionary but cannot modify it.
            /// </summary>
            public IReadOnlyDictionary<string, string> PropertyValues
            {
                get
                {
                    return new ReadOnlyDictionary<string, string>(propertyValues);
                }
            }

            public string IteratorPath { get; private set; }
        }
    }
}
