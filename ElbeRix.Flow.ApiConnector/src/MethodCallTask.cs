/*
 * Holds one API operation chosen for a workflow step, stores it as XML and runs it against the
 * connector's API source. Parse and ToXml are a round trip: the operation is written with
 * NetDataContractSerializer inside an operation element and read back from that element's first
 * child. Execute either runs the operation once with the step's inputs or, when an iterator table
 * is set, once per table row, collecting each result as a row of a new table. GetOutputVariable
 * declares that same shape at design time, and FindErrors, GetParameterTemplates and TrySearch all
 * read the mapped input expressions gathered by MappedTemplates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector
{
    /// <summary>
    /// The command of an API connector step: an operation with the values of its inputs, run once,
    /// or once per row of the iterator table (the results then form a table).
    /// Stored as &lt;methodCall iterator="..."&gt;&lt;operation&gt;(the serialized operation)&lt;/operation&gt;&lt;/methodCall&gt;.
    /// </summary>
    public class MethodCallTask : FlowConnectorTask, IFlowConnectorTask
    {
        /// <summary>
        /// Namespace of the methodCall and operation elements; Parse looks the operation element up
        /// only under it, so XML in any other namespace fails with FormatException.
        /// </summary>
        public static readonly XNamespace Namespace = "http://elberix.se/connector/apiconnector/1.3";

        /// <summary>
        /// Used only by Execute, which also needs it to implement IApiSourceExtended.
        /// </summary>
        private readonly IApiSource apiSource;

        public MethodCallTask(OperationDescription operationDescription, IApiSource apiSource, VariableUsage iterator)
        {
            OperationDescription = operationDescription;
            this.apiSource = apiSource;
            // An iterator whose text is null, empty or whitespace counts as no iterator, so every
            // later check only has to test for null.
            Iterator = string.IsNullOrWhiteSpace(iterator?.ToString()) ? null : iterator;
        }

        public OperationDescription OperationDescription { get; }

        /// <summary>The table whose rows the operation is run for, or null.</summary>
        public VariableUsage Iterator { get; }

        /// <summary>
        /// False when no operation is set; otherwise the opposite of HasSideEffects.
        /// </summary>
        public bool IsReversible => OperationDescription != null && !OperationDescription.HasSideEffects;

        /// <summary>
        /// Parent node names, then the operation's own name, joined by " - ": parents Sales and
        /// Orders with operation Create give "Sales - Orders - Create"; a missing parent list gives
        /// just "Create".
        /// </summary>
        public override string DesignerDescription => OperationDescription == null
            ? string.Empty
            : string.Join(" - ", (OperationDescription.ParentNodes ?? new ParentNode[0]).Select(p => p.DisplayName).Concat(new[] { OperationDescription.DisplayName }));

        public static MethodCallTask Parse(XElement element, IApiSource apiSource)
        {
            // Takes the first child element of operation; a null element, a missing operation
            // element or one with no children all end in the FormatException below.
            var operationElement = element?.Element(Namespace + "operation")?.Elements().FirstOrDefault();
            if (operationElement == null)
            {
                throw new FormatException("The step has no operation.");
            }

            OperationDescription operation;
            // A step read back from an indented workflow keeps its layout whitespace, which Mono's element reader hands the serializer as text.
            using (var reader = XmlReader.Create(new StringReader(operationElement.ToString()), new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                // The serializer reads the stored type from the XML itself; the cast fails if the
                // stored object is not an OperationDescription.
                operation = (OperationDescription)new NetDataContractSerializer().ReadObject(reader);
            }

            // The attribute is optional; when absent or blank the step has no iterator, otherwise
            // the text is parsed as a variable of table type.
            var iterator = (string)element.Attribute("iterator");
            return new MethodCallTask(operation, apiSource, string.IsNullOrWhiteSpace(iterator) ? null : VariableUsage.Parse(iterator, WorkflowVariable.VariableType.Table));
        }

        public XElement ToXml()
        {
            var document = new XDocument();
            // The writer is disposed before document.Root is read, so the serializer's output is
            // complete in the document.
            using (var writer = document.CreateWriter())
            {
                new NetDataContractSerializer().WriteObject(writer, OperationDescription);
            }

            // A null iterator gives null content, which XElement skips, so no iterator attribute
            // is written; Parse reads the missing attribute back as no iterator.
            return new XElement(Namespace + "methodCall",
                                Iterator == null ? null : new XAttribute("iterator", Iterator.ToString()),
                                new XElement(Namespace + "operation", document.Root));
        }

        public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password,
                                           IEnumerable<ITaskAuthorization> taskAuthorization, ITreasurer treasurer, IPackingKit packingKit,
                                           ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
        {
            // Fails before any timing starts when the source cannot run operations.
            var source = apiSource as IApiSourceExtended
                         ?? throw new NotSupportedException("The connector cannot run the operation " + OperationDescription?.DisplayName + ".");
            // The read-only inputs become a TrinketDictionary that both the source and the
            // iterator resolution read.
            var trinkets = TrinketDictionary.FromReadOnlyDictionary(input);

            // The measurement, when given, spans the whole run, every row included.
            using (timeMeasurement?.Spawn("API_CONNECTOR_TASK_EXECUTE"))
            {
                if (Iterator == null)
                {
                    // The source call is synchronous, so it runs on the thread pool and is
                    // awaited.
                    return await Task.Run(() => source.Execute(OperationDescription, userName, password, taskAuthorization, trinkets, treasurer, packingKit, tableFactory));
                }

                // The iterator must resolve to a TableTrinket from the step inputs; any other
                // value stops the step.
                var table = await Iterator.ResolveTrinket(trinkets) as TableTrinket
                            ?? throw new InvalidOperationException("The iterator " + Iterator + " is not a table.");
                var rows = new List<IDictionary<string, Trinket>>();
                // Rows run one after another, each awaited before the next; a table with no rows
                // gives an empty result table without calling the source.
                foreach (var record in await table.ToRecords())
                {
                    // Each row gets its own dictionary built from the step inputs, with the row's
                    // fields written in by name, so inputs mapped to row fields see that row's
                    // values.
                    var rowTrinkets = new TrinketDictionary(trinkets);
                    foreach (var field in record)
                    {
                        rowTrinkets.Write(field.Key, field.Value);
                    }

                    var result = await Task.Run(() => source.Execute(OperationDescription, userName, password, taskAuthorization, rowTrinkets, treasurer, packingKit, tableFactory));
                    // A record result adds its members as the row's columns; any other result
                    // becomes a one-column row under ResultIdentifier, the column
                    // GetOutputVariable declares for a non-record output.
                    rows.Add(result is RecordTrinket resultRecord
                        ? resultRecord.ToDictionary()
                        : new Dictionary<string, Trinket> { { AssemblyApi.AssemblyApiSource.ResultIdentifier, result } });
                }

                // All rows are held in memory until the table is built.
                return new TableTrinket(new MemoryTableTrinketDataProvider(rows));
            }
        }

        public async Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            var templates = MappedTemplates().ToList();
            if (Iterator != null)
            {
                // The iterator's root variable is added as a template so it is reported among the
                // step's parameters like a mapped input.
                templates.Add(TemplateString.Parse("{" + Iterator.RootName + "}"));
            }

            return await GetParameterTemplates(templates, variableSpace, true);
        }

        public WorkflowVariable GetOutputVariable(string targetName)
        {
            // Omitted outputs are left out of the declared variable.
            var outputs = OperationDescription?.Outputs?.Where(o => !o.Omitted).ToList();
            // No outputs or no target name means the step declares no output variable.
            if (outputs == null || outputs.Count == 0 || string.IsNullOrEmpty(targetName))
            {
                return null;
            }

            // One output takes the target name itself; several form a record whose members keep
            // their own names. Example: outputs Id and Name with target Order give record Order
            // with members Id and Name.
            var result = outputs.Count == 1 ? outputs[0].GetAsWorkflowVariable(targetName) : new RecordVariable(targetName, outputs.Select(o => o.GetAsWorkflowVariable()));
            if (Iterator == null)
            {
                return result;
            }

            // With an iterator the output becomes a table: a record's members become the columns,
            // and any other variable becomes one ResultIdentifier column, matching the rows
            // Execute builds.
            return result is RecordVariable record
                ? new TableVariable(targetName, record.Members.Values)
                : new TableVariable(targetName, new SimpleVariable(AssemblyApi.AssemblyApiSource.ResultIdentifier));
        }

        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            // Without an operation nothing else can be checked, so this single error ends the
            // list.
            if (OperationDescription == null)
            {
                yield return new TaskConfigurationError("No operation is selected.", true, null);
                yield break;
            }

            foreach (var error in FindErrors(MappedTemplates(), variableSpace))
            {
                yield return error;
            }

            // Only mandatory inputs without a default value need a runtime value.
            foreach (var input in (OperationDescription.Inputs ?? new List<InputParameterDescription>()).Where(i => i.IsMandatory && i.DefaultValue == null))
            {
                var mode = input.RuntimeValue?.Mode ?? RuntimeMode.NotSet;
                // && binds tighter than ||: the input lacks a value when no mode is set, or when
                // it is mapped or iterated with a blank expression; any other mode passes. A null
                // RuntimeValue gives NotSet, so the right side never reads it.
                if (mode == RuntimeMode.NotSet || (mode == RuntimeMode.Mapping || mode == RuntimeMode.Iterator) && string.IsNullOrWhiteSpace(input.RuntimeValue.MappingExpression))
                {
                    yield return new TaskConfigurationError("The parameter " + input.DisplayName + " needs a value.", true, null);
                }
            }

            // Checked last, after all input errors.
            if (Iterator != null && !Iterator.CanResolveVariable(variableSpace))
            {
                yield return new TaskConfigurationError("The iterator " + Iterator + " is not a table variable.", true, null);
            }
        }

        public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
        {
            // Searches the mapped expressions and the operation's display name; a missing
            // operation adds an empty name.
            return TrySearch(MappedTemplates().Concat(new[] { TemplateString.Parse(OperationDescription?.DisplayName ?? string.Empty) }), searchCondition, out searchMatch);
        }

        /// <summary>The expressions of all inputs (members included) whose value is mapped.</summary>
        private IEnumerable<TemplateString> MappedTemplates()
        {
            // Nested members are included through AllInputs; the list is built at once so the
            // input tree is walked once per call.
            return AllInputs(OperationDescription?.Inputs ?? Enumerable.Empty<InputParameterDescription>())
                   .Where(i => i.RuntimeValue?.IsMapped == true)
                   .Select(i => TemplateString.Parse(i.RuntimeValue.MappingExpression))
                   .ToList();
        }

        /// <summary>
        /// Depth first, each input before its own members: input A with members B and C, where B
        /// has member D, gives A, B, D, C.
        /// </summary>
        private static IEnumerable<InputParameterDescription> AllInputs(IEnumerable<InputParameterDescription> inputs)
        {
            foreach (var input in inputs)
            {
                yield return input;
                foreach (var member in AllInputs(input.InputParameterDescriptions))
                {
                    yield return member;
                }
            }
        }
    }
}
