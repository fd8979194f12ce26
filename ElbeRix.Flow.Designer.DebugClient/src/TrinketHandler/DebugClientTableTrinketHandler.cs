using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.IO;
using System.Xml.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    /// <summary>
    /// <see cref="IDebugClientTrinketHandler"/> implementation for supporting <see cref="TableTrinket"/>.
    /// </summary>
    public class DebugClientTableTrinketHandler : BaseDebugClientTrinketHandler<TableTrinket>
    {
        #region Properties

        public override bool AllowGetValue => false;

        public override bool AllowGetValueAsJson => true;

        /// <summary>
        /// CSV support is tied to JSON support, so turning JSON off also turns CSV off.
        /// </summary>
        public override bool AllowGetValueAsCsv => AllowGetValueAsJson;

        /// <summary>
        /// Kept false so the UI does not offer a save action; SaveToDisk below only returns an
        /// empty string.
        /// </summary>
        public override bool AllowSaveToDisk => false; // Allowing Table Trinket to save table to disk; does not necessarily make sense.

        public override bool AllowCopyAsTableItem => true;

        public override bool AllowCopyAsScriptItem => true;

        public override bool AllowCopyAsAssignmentItem => true;

        public override bool AllowCopyAsFlowScript => true;

        public override bool AllowCopyAsStartStepEditorCode => true;

        public override bool CanParseFromString => false;

        #endregion

        /// <summary>
        /// Constructor for a <see cref="DebugClientTableTrinketHandler"/> instance.
        /// </summary>
        /// <param name="trinketName">Name of the <see cref="TableTrinket"/> in the space.</param>
        /// <param name="tableTrinket"><see cref="TableTrinket"/>.</param>
        public DebugClientTableTrinketHandler(string trinketName, TableTrinket tableTrinket) :
            base(trinketName, tableTrinket)
        { 
        }

        #region Methods

        /// <summary>
        /// Returns the value represented by the <see cref="TableTrinket"/>.
        /// </summary>
        /// <returns>A <see cref="ValueTask{TResults}"/> that returns the value represented by the <see cref="TableTrinket"/>.</returns>
        public override ValueTask<string> GetValue()
        {
            // TableTrinket does not support GetValue
            return new ValueTask<string>(string.Empty);
        }

        /// <summary>
        /// Returns the representation of the <see cref="TableTrinket"/> as a Json string.
        /// </summary>
        /// <returns>A <see cref="ValueTask{TResults}"/> that returns the representation of the <see cref="TableTrinket"/> as a Json string.</returns>
        public override async ValueTask<string> GetValueAsJson()
        {
            try
            {
                var recordsList = new List<object>();
                // Each record is fetched by index up to the provider's cardinality, so an empty
                // table yields an empty array under the table name.
                var recordCount = await Trinket.Provider.GetCardinality();
                for (int i = 0; i < recordCount; i++)
                {
                    var recordTrinket = await Trinket.GetRecord(i);
                    // Each record is turned into JSON by its own handler, passing Anonymize on so
                    // nested values are hidden the same way.
                    var json = await DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket("record", recordTrinket), null, null, null, anonymize: Anonymize).GetValueAsJson();
                    // Deserializing to object gives a JsonElement that serializes back unchanged
                    // inside the outer dictionary.
                    var obj = JsonSerializer.Deserialize<object>(json);
                    recordsList.Add(obj);
                }

                // Need to create an outer layer of Json with the table trinket name, because otherwise the asObject value returned by calling deserialialize
                // will be an array, which cannot be serialized back into json without a name.
                var outerJson = new Dictionary<string, object>();             
                outerJson.Add(TrinketName, recordsList);

                var jsonSerializerOptions = new JsonSerializerOptions { WriteIndented = true };
                return JsonSerializer.Serialize(outerJson, jsonSerializerOptions);
            }
            catch
            {
                // Any failure while reading or serializing gives an empty string instead of an
                // exception, so callers cannot tell an error from an empty result.
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the representation of the <see cref="TableTrinket"/> as Flow Script.
        /// </summary>
        /// <param name="indent">The indent.</param>
        /// <returns>A <see cref="ValueTask{TResults}"/> that returns the representation of the <see cref="TableTrinket"/> as Flow Script.</returns>
        public override async ValueTask<string> GetValueAsFlowScript(string indent = "    ")
        {
            try
            {
                var flowScript = new StringBuilder();

                var cardinality = await Trinket.Provider.GetCardinality();
                // An empty table is written as its column list, for example fields A and B give
                // "table(A,B)".
                if (cardinality < 1)
                {
                    flowScript.Append("table(");
                    foreach (var fieldName in Trinket.FieldNames)
                    {
                        flowScript.Append(fieldName);
                        // The separator check compares names by value, so a field name that
                        // repeats the last one would drop a comma early.
                        if (fieldName != Trinket.FieldNames.Last())
                        {
                            flowScript.Append(",");
                        }
                    }
                    flowScript.Append(")");
                }

                // A single row is written inline as "*" plus the record script. Because this is an
                // if/else and not else-if, an empty table also enters the else branch, whose loop
                // then runs zero times.
                if (cardinality == 1)
                {
                    var recordTrinket = await Trinket.GetRecord(0);

                    var valueAsRecord = DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket("record", recordTrinket), null, null, null, anonymize: Anonymize);
                    flowScript.Append("*");
                    flowScript.Append(await valueAsRecord.GetValueAsFlowScript(indent));
                }
                else
                {
                    for (int i = 0; i < cardinality; i++)
                    {
                        var recordTrinket = await Trinket.GetRecord(i);
                        var valueAsRecord = DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket("record", recordTrinket), null, null, null, anonymize: Anonymize);
                        // Rows after the first are joined with a newline, the indent and "&", so
                        // three rows give row, "&" row, "&" row, each on its own indented line.
                        if (i > 0)
                        {
                            flowScript.AppendLine();
                            flowScript.Append(indent + "&");
                        }
                        flowScript.AppendLine();
                        flowScript.Append(indent);
                        flowScript.Append(await valueAsRecord.GetValueAsFlowScript(indent));
                    }
                }
                return flowScript.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds "name: *[" + first record + "]" from row 0 only; other rows are left out and an
        /// empty table gives an empty string.
        /// </summary>
        public override async ValueTask<string> GetStartStepCode(string trinketName, string indent = "    ")
        {
            var cardinality = await Trinket.Provider.GetCardinality();
            if (cardinality < 1)
            {
                return string.Empty;
            }

            var recordTrinket = await Trinket.GetRecord(0);
            // Unlike the other paths, this handler is built without Anonymize, so start-step code
            // holds the real values.
            var handler = DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket(trinketName, recordTrinket), null, null, null);

            var ssc = new StringBuilder();
            ssc.Append(indent + trinketName + ": ");
            ssc.Append("*[");
            ssc.AppendLine();
            ssc.Append(await handler.GetStartStepCode(string.Empty, indent));
            ssc.AppendLine();
            ssc.Append(indent);
            ssc.Append("]");
            return ssc.ToString();
        }

        /// <summary>
        /// Saves the <see cref="TableTrinket"/> to disk.
        /// </summary>
        /// <returns>A <see cref="ValueTask{TResults}"/> that saves the <see cref="TableTrinket"/> to disk.</returns>
        public override ValueTask<string> SaveToDisk()
        {
            // TableTrinket does not support SaveToDisk
            return new ValueTask<string>(string.Empty);
        }

        /// <summary>
        /// Builds clipboard XML that pastes as a table-creation item, with the rows stored as an
        /// ADO.NET DataSet diffgram schema plus data.
        /// </summary>
        public override async ValueTask<string> ToTableTaskPasteBucketXml()
        {
            var cardinality = await Trinket.Provider.GetCardinality();
            const string msSchemaNamespacePart = "http://www.w3.org/2001/XMLSchema";
            const string msSchemaInstancePart = "http://www.w3.org/2001/XMLSchema-instance";
            XNamespace msSchemaNamespace = msSchemaNamespacePart;
            XNamespace msSchemaInstance = msSchemaInstancePart;
            const string msdataPart = "urn:schemas-microsoft-com:xml-msdata";
            const string diffgrPart = "urn:schemas-microsoft-com:xml-diffgram-v1";

            XNamespace msdata = msdataPart;
            XNamespace diffgr = diffgrPart;

            var container = CreateFlowTaskXmlHeader();
            var elements = new XElement("Elements");
            // declare tag and base elements, as they also must be added to the diffgram schema
            var tag = new XElement("Tag",
                                   new XAttribute(msSchemaInstance + "type", "TableCreationConfiguration"),
                                   new XElement("Target", TrinketName),
                                   new XElement("Data"));

            // The item and label ids and the coordinates are fixed, so every paste of this XML has
            // the same layout and identity.
            var baseElement = CreateFlowTaskItemBaseElement(tag, 2, "TableItem", 0, 0, 42, 42, "c2ed2d71-4f0c-4889-ba97-b06186559742");

            // Create our diffgram and add the correct schema
            // https://msdn.microsoft.com/en-us/library/xss604x6(v=vs.110).aspx
            var documentSchema = new XElement(msSchemaNamespace + "schema", new XAttribute(XNamespace.Xmlns + "xs", msSchemaNamespace),
                                            new XAttribute(XNamespace.Xmlns + "msdata", msdata),
                                            new XAttribute("id", "NewDataSet"),
                                       new XElement(msSchemaNamespace.GetName("element"), new XAttribute(msdata + "IsDataSet", "true"), new XAttribute(msdata + "MainDataTable", TrinketName),
                                                new XAttribute(msdata + "UseCurrentLocale", "true"), new XAttribute("name", "NewDataSet"),
                                                new XElement(msSchemaNamespace.GetName("complexType"), new XElement(msSchemaNamespace + "choice", new XAttribute("maxOccurs", "unbounded"), new XAttribute("minOccurs", "0"),
                                                        new XElement(msSchemaNamespace + "element", new XAttribute("name", TrinketName),
                                                                new XElement(msSchemaNamespace + "complexType", new XElement(msSchemaNamespace + "sequence")))))));

            // Each field becomes an optional xs:string column in the first "sequence" element,
            // which is the one holding the table's row type.
            foreach (var fieldName in Trinket.FieldNames)
            {
                documentSchema.Descendants(msSchemaNamespace + "sequence").First().Add(
                    new XElement(msSchemaNamespace + "element", new XAttribute("minOccurs", "0"), new XAttribute("name", fieldName),
                                 new XAttribute("type", "xs:string"))
                );
            }

            // Data always exists because it is created above, so the null-conditional never skips
            // the schema.
            tag.Element("Data")?.Add(documentSchema);

            // Create our diffgram in the drop us document
            var diffgram = new XElement(diffgr + "diffgram", new XAttribute(XNamespace.Xmlns +"diffgr", diffgr),
                new XAttribute(XNamespace.Xmlns + "msdata", msdata),
                new XElement("DocumentElement", new XAttribute("xmlns", "")));

            for (int rowOrder = 0; rowOrder < cardinality; rowOrder++)
            {
                // Row elements are named after the table and get diffgr ids counting from 1, for
                // example "T1", "T2", while rowOrder counts from 0.
                var rowElement = new XElement(TrinketName,
                                              new XAttribute(diffgr + "hasChanges", "inserted"),
                                              new XAttribute(diffgr + "id",
                                                             string.Format("{0}{1}", TrinketName, (rowOrder + 1))),
                                              new XAttribute(msdata + "rowOrder", rowOrder));

                var recordTrinket = await Trinket.GetRecord(rowOrder);
                foreach (var fieldName in Trinket.FieldNames)
                {

                    var fieldValue = string.Empty;
                    // Nested tables, records, nil records and binary values become placeholder
                    // text, because a diffgram cell only holds a string.
                    switch (recordTrinket[fieldName])
                    {
                        case TableTrinket _:
                            fieldValue = "<<Table>>";
                            break;
                        case RecordTrinket recTrinket:
                            // A record that has the shape of a file record is labelled separately
                            // from other records.
                            fieldValue = recTrinket.QuacksLike(ElbeRix.Flow.Engine.Model.Variables.RecordVariable.FileRecord())
                                ? "<<FileRecord>>" : "<<Record>>";
                            break;
                        case NilRecordTrinket _:
                            fieldValue = "<<NilRecord>>";
                            break;
                        case BinaryStreamTrinket _:
                            fieldValue = "<<Binary>>";
                            break;
                        default:
                            // Simple values use their handler's GetValue with Anonymize passed on.
                            // A field type the factory does not know gives a null handler here and
                            // throws.
                            fieldValue = await DebugClientTrinketHandlerFactory
                                .GetHandler(new NamedTrinket(fieldName,recordTrinket[fieldName]), null, null, null, anonymize: Anonymize)
                                .GetValue();
                            break;
                    }
                    rowElement.Add(new XElement(fieldName, fieldValue));
                }

                // DocumentElement is created with the diffgram, so Element never returns null
                // here.
                diffgram.Element("DocumentElement").Add(rowElement);
            }

            // if the file is empty, excluding the diffgram will make it so the table creator essentially resets 
            // the table (regardless of what the script asset is, if it's an edit table script or otherwise)
            if (cardinality > 0)
            {
                tag.Element("Data")?.Add(diffgram);    
            }

            // Finalize the TableTask XML
            elements.Add(baseElement);
            // The label's ids and coordinates are also fixed and must match the base element's
            // layout.
            elements.Add(CreateFlowTaskLabelElement(1, 2, TrinketName, -4, 53, 49, 13));
            container.Add(elements);

            // Write root XML element and return
            var xDoc = new XDocument(new XDeclaration("1.0", "UTF-8", "no"), container);
            var stringWriter = new StringWriter();
            // Saving to a StringWriter marks the declaration as UTF-16 whatever the XDeclaration
            // says, because a StringWriter's encoding is UTF-16.
            xDoc.Save(stringWriter, SaveOptions.None);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Returns the Flow Script representation of the <see cref="TableTrinket"/>.
        /// </summary>
        /// <returns>A <see cref="ValueTask{TResults}"/> that returns the Flow Script representation of the <see cref="TableTrinket"/>.</returns>
        public override async ValueTask<string> ToFlowScript()
        {
            try
            {
                var flowScript = new StringBuilder();

                var cardinality = await Trinket.Provider.GetCardinality();
                // Zero or one rows keep the script on the same line after "= ". Larger tables
                // start each row on a new line, so no trailing space is added.
                flowScript.Append("let " + TrinketName + (cardinality == 0 || cardinality == 1 ? " = " : " ="));
                flowScript.Append(await GetValueAsFlowScript());
                flowScript.Append(";");
                flowScript.AppendLine();
                flowScript.Append("return " + TrinketName + ";");

                return flowScript.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Parsing a <see cref="TableTrinket"/> from a string is not supported.
        /// </summary>
        /// <returns>Always returns null.</returns>
        public override Trinket ParseNewTrinketFromString(string stringValue)
        {
            // Not known how to translate a string representation of a table trinket deserialized from serialized json
            // back into a table trinket.
            return null;
        }

        /// <inheritdoc />
        public override async ValueTask<bool> ContainsText(string searchText, CancellationToken cancellationToken, bool searchTrinketName = true)
        {  
            cancellationToken.ThrowIfCancellationRequested();
            // The name is matched ignoring case.
            if (searchTrinketName && TrinketName.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            var provider = Trinket.Provider;
            // Rows are read one by one in order through the reader, not by index, and the loop
            // reads exactly as many rows as the cardinality.
            var reader = await Trinket.GetReader();
            var numRows = await provider.GetCardinality();
            for (var rowIndex = 0; rowIndex < numRows; rowIndex++)
            {
                cancellationToken.ThrowIfCancellationRequested();

                await reader.Read();

                var record = reader.ToRecordTrinket(Trinket.FieldNames);

                var recordSpace = DebugTrinketSpace.CreateFromSpace(record.ToTrinketDictionary());
                // Field names of each row are matched as well as their values.
                if (recordSpace.Names.Any(name => name.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)) { return true; }

                foreach (var trinket in recordSpace.Names)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var field = await recordSpace.Read(trinket);
                    // The name is not searched again for each field, since the field names were
                    // already checked above.
                    if (await DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket("searchTarget", field), null, null, null).ContainsText(searchText, cancellationToken, false))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Always returns the empty string from GetValue, so anonymizing a table never shows its
        /// rows.
        /// </summary>
        public override async ValueTask<object> GetAnonymizedValue()
        {
            return await GetValue();
        }
    }
}
