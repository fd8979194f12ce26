/*
 * Builds an XML document from workflow data and writes it to a file, as a flow connector task. The
 * constructor turns parsed configuration into templates: a root element name, a file name, and one
 * value template per child element. At run time Execute resolves these against the task input,
 * opens the file, and writes the root with one child per configured element. Tables and records go
 * to WriteTableXml and WriteRecordXml, which call each other so data can nest to any depth.
 * GetParameterTemplates, FindErrors and TrySearch each walk the same template list: file name,
 * root name, then each element value.
 */
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.XmlFileConnector
{
    internal class CreateXmlFileTask : FlowConnectorTask, IFlowConnectorTask
    {
        /// <summary>
        /// Template text for the root element name; it is resolved on each execution, so the root
        /// tag can depend on input variables.
        /// </summary>
        readonly TemplateString rootName;
        readonly TemplateString fileNameTemplate;
        /// <summary>
        /// Child elements in configuration order; Execute writes them in this same order.
        /// </summary>
        readonly List<ElementConfig> elements;

        /// <summary>
        /// Pairs a literal element name, which is not a template, with the template that resolves
        /// to the element's content.
        /// </summary>
        class ElementConfig
        {
            public string Name { get; set; }
            public TemplateString ValueTemplate { get; set; }
        }
        public CreateXmlFileTask(XmlFileTaskConfig config)
        {
            this.rootName = config.RootName;
            this.fileNameTemplate = new TemplateString(config.FileNameTemplate);
            // Each tuple is (name, value template) as read by XmlFileTaskConfig.Parse; only the
            // second part becomes a template.
            this.elements = config.Elements.Select(t => new ElementConfig {Name = t.Item1, ValueTemplate = new TemplateString(t.Item2)}).ToList();
        }

        public async Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            var templates = new List<TemplateString> {fileNameTemplate, rootName};
            templates.AddRange(elements.Select(d=>d.ValueTemplate));

            // Every template's variables are gathered, and a template whose check or resolution
            // throws contributes no variables rather than failing the whole call; Distinct then
            // drops variables used by several templates, and each remaining one becomes a
            // parameter whose template is its VariableUsage text in braces, e.g. x yields {x}.
            return (await templates.SelectManyAsync(async str =>
                                {
                                    try
                                    {
                                        await str.CheckExpressionsForTrinketOutput(variableSpace); // This should not be treated as a "parameter" (meaning, we will not ask for user input for these)

                                        return await str.TryGetResolvedVariablesOrEmpty(variableSpace);
                                    }
                                    catch {}

                                    return Enumerable.Empty<WorkflowVariable>();
                                }))
                   .Distinct()
                   .Select(b => new VariableUsage(b.Type, b.Name))
                   .Select(v => v.ToString())
                   .Select(p => new TaskParameterTemplate(p, TemplateString.Parse("{" + p + "}")));
        }

        public WorkflowVariable GetOutputVariable(string targetName)
        {
            // No output variable is produced for any target name.
            return null;
        }

        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            var templates = new List<TemplateString> { fileNameTemplate, rootName };
            templates.AddRange(elements.Select(d => d.ValueTemplate));

            foreach (var vs in templates)
            {
                string problem = string.Empty;
                try
                {
                    // Blocks until the async check finishes, because this iterator method cannot
                    // await; any thrown exception's message becomes the reported problem.
                    Task.Run(async () => { return await vs.CheckExpressionsForTrinketOutput(variableSpace); }).GetAwaiter().GetResult(); // if this throws, we have a problem with the validity of the variablereference template string
                }
                catch (Exception ex)
                {
                    problem = ex.Message;
                }

                // Templates that pass add nothing, so a fully valid configuration returns an empty
                // sequence, while each failing template yields one error.
                if (!string.IsNullOrEmpty(problem))
                {
                    yield return new TaskConfigurationError($"Expression Error: {problem}", true, null);
                }
            }
        }

        public bool IsReversible => false;

        public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password,
                                     IEnumerable<ITaskAuthorization> taskAuthorization, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory,
                                     TimeMeasurement timeMeasurement)
        {
            // The timing scope covers the whole execution, including the file I/O.
            using (timeMeasurement.Spawn("XML_FILE_CONNECTOR_TASK_EXECUTE"))
            {
                var inputDictionary = TrinketDictionary.FromReadOnlyDictionary(input);
                var root = await rootName.ResolveToString(inputDictionary);
                var fileName = await fileNameTemplate.ResolveToString(inputDictionary);

                // Checked before opening, since OpenWrite creates a missing file and a later check
                // would then always be true.
                bool fileExists = System.IO.File.Exists(fileName);
                using (var stream = File.OpenWrite(fileName))
                {
                    // OpenWrite does not truncate, so without seeking to the end the new content
                    // would overwrite the existing file from its start.
                    if (fileExists)
                        stream.Position = stream.Length;

                    // The XML declaration is written only when the file is new or empty; when
                    // appending to existing content it is omitted, so the new root follows the
                    // earlier text directly.
                    var writer = XmlWriter.Create(stream, new XmlWriterSettings {OmitXmlDeclaration = fileExists && stream.Length > 0, Indent = true, Encoding = System.Text.Encoding.UTF8, Async = true});
                    writer.WriteStartDocument();
                    writer.WriteStartElement(root);
                    foreach (var el in elements)
                    {
                        writer.WriteStartElement(el.Name);
                        var to = await el.ValueTemplate.ResolveToTrinket(inputDictionary);
                        // Resolved values of any other kind, or null, leave the element empty.
                        if (to is TableTrinket table)
                        {
                            await WriteTableXml(writer, "", table);
                        }
                        else if (to is RecordTrinket record)
                        {
                            await WriteRecordXml(writer, record);
                        }
                        else if (to is SimpleTrinket simple)
                        {
                            writer.WriteString(simple.ToString());
                        }

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                }

                // The result carries no data; the task's effect is the written file.
                return StringTrinket.Create("");
            }
        }

        public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
        {
            var templates = new List<TemplateString> {fileNameTemplate, rootName};
            templates.AddRange(elements.Select(d => d.ValueTemplate));
            // Searches the same templates as GetParameterTemplates and FindErrors, using the base
            // class overload.
            return TrySearch(templates, searchCondition, out searchMatch);
        }

        private async Task WriteTableXml(XmlWriter writer, string tableName, TableTrinket table)
        {
            // Column names are read once and used for every row, so each row element holds one
            // child per column in this order.
            var columns = table.FieldNames.ToArray();

            using (var reader = await table.Provider.GetReader())
            {
                while (await reader.Read())
                {
                    // Row element name: an empty tableName gives row, while a column named orders
                    // gives orders_row.
                    writer.WriteStartElement((tableName + (!string.IsNullOrWhiteSpace(tableName) ? "_" : "")) + "row");
                    foreach (string column in columns)
                    {
                        writer.WriteStartElement(column);
                        var cell = reader[column];
                        // Nested tables recurse with the column name as prefix, records go to
                        // WriteRecordXml, and any other cell value writes nothing between the
                        // tags.
                        if (cell is TableTrinket cellTableTrinket)
                            await WriteTableXml(writer, column, cellTableTrinket);
                        else if (cell is RecordTrinket cellRecordTrinket)
                            await WriteRecordXml(writer, cellRecordTrinket);
                        else if (cell is SimpleTrinket cellSimpleTrinket)
                            await writer.WriteStringAsync(cellSimpleTrinket.ToString());
                        await writer.WriteEndElementAsync();
                    }
                    await writer.WriteEndElementAsync();
                }
            }
        }

        private async Task WriteRecordXml(XmlWriter writer, RecordTrinket record)
        {
            // Each record field becomes an element named by its key, recursing for tables
            // (prefixed with the key) and for nested records.
            foreach (var kvpR in record.ToTrinketDictionary())
            {
                writer.WriteStartElement(kvpR.Key);
                var trinketR = kvpR.Value;
                if (trinketR is TableTrinket trinketRT)
                    await WriteTableXml(writer, kvpR.Key, trinketRT);
                else if (trinketR is RecordTrinket trinketRR)
                    await WriteRecordXml(writer, trinketRR);
                else if (trinketR is SimpleTrinket cellSimpleTrinket)
                    await writer.WriteStringAsync(cellSimpleTrinket.ToString());
                await writer.WriteEndElementAsync();
            }
        }

        public string DesignerDescription { get => "Create XML File"; }
    }
}
