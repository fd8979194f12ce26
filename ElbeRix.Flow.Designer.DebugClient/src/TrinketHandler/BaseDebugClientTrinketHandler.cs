/*
 * Provides the shared base for debugger variable handlers, which turn one named runtime value into
 * text for display, JSON, CSV, flow script, start-step code and pasteable designer XML. Subclasses
 * supply the raw value, its flow-script form and its anonymized form, and the base builds the
 * other formats from those. GetValueAsCsv runs through GetValueAsJson, and the script and
 * assignment paste payloads run through ToFlowScript or GetValueAsFlowScript before the XML
 * builders wrap them. The Anonymize flag swaps the native value for GetAnonymizedValue in JSON
 * output. Saving to disk moves a file dialog onto the UI thread through the injected dispatcher,
 * dialog and file services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    /// <summary>
    /// Base for handlers of one trinket type T; the name and value are fixed at construction, and
    /// every output method reads them.
    /// </summary>
    public abstract class BaseDebugClientTrinketHandler<T> : IDebugClientTrinketHandler where T : Trinket
    {
        protected readonly string TrinketName;
        protected readonly T Trinket;
        private readonly ISaveFileDialogService _saveFileDialogService;
        private readonly IFileService _fileService;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Each thread gets its own Random instance, because a single Random is not safe to share
        /// across threads; the Random property below hands out the calling thread's instance.
        /// </summary>
        private static readonly ThreadLocal<Random> ThreadLocalRandom = new ThreadLocal<Random>(() => new Random());

        /// <summary>
        /// The three services are optional here, but PromptSaveBinaryStreamTrinketToDisk calls all
        /// of them, so a handler that saves to disk needs them supplied.
        /// </summary>
        protected BaseDebugClientTrinketHandler(string trinketName, T trinket, IDispatcherService dispatcherService = null,
            ISaveFileDialogService saveFileDialogService = null, IFileService fileService = null)
        {
            TrinketName = trinketName;
            Trinket = trinket;
            _dispatcherService = dispatcherService;
            _saveFileDialogService = saveFileDialogService;
            _fileService = fileService;
        }

        protected Random Random => ThreadLocalRandom.Value;
        public abstract bool AllowGetValue { get; }
        public abstract bool AllowGetValueAsJson { get; }
        public abstract bool AllowGetValueAsCsv { get; }
        public abstract bool AllowSaveToDisk { get; }

        /// <summary>
        /// Copying as a table item is off by default, matching ToTableTaskPasteBucketXml, which
        /// returns an empty string unless overridden; the other copy actions default to on.
        /// </summary>
        public virtual bool AllowCopyAsTableItem { get { return false; } }
        public virtual bool AllowCopyAsScriptItem { get { return true; } }
        public virtual bool AllowCopyAsAssignmentItem { get { return true; } }
        public virtual bool AllowCopyAsFlowScript { get { return true; } }
        public virtual bool AllowCopyAsStartStepEditorCode { get { return true; } }
        public abstract bool CanParseFromString { get; }
        /// <summary>
        /// When set, GetValueAsJson, and through it GetValueAsCsv, serialize GetAnonymizedValue
        /// instead of the native value.
        /// </summary>
        public bool Anonymize { get; set; }

        public object ToNativeType()
        {
            return Trinket.ToNativeType();
        }

        public ValueTask<string> GetName()
        {
            return new ValueTask<string>(TrinketName);
        }

        public abstract ValueTask<string> GetValue();

        /// <summary>
        /// Wraps the value in a one-property object keyed by the variable name and writes it
        /// indented; for example, a variable count holding 3 gives {"count": 3} spread over three
        /// lines.
        /// </summary>
        public virtual async ValueTask<string> GetValueAsJson()
        {
            try
            {
                var value = Anonymize ? await GetAnonymizedValue() : ToNativeType();
                var jsonObject = new Dictionary<string, object>
        {
            { TrinketName, value }
        };
                var options = new JsonSerializerOptions { WriteIndented = true };
                return JsonSerializer.Serialize(jsonObject, options);
            }
            catch
            {
                // Any exception, from anonymizing or from serializing, turns into an empty string
                // rather than reaching the caller.
                return string.Empty;
            }
        }

        /// <summary>
        /// The JSON form is always the input, so the Anonymize setting and any GetValueAsJson
        /// override also shape the CSV.
        /// </summary>
        public async ValueTask<string> GetValueAsCsv()
        {
            if (!AllowGetValueAsCsv)
            {
                return string.Empty;
            }
            var json = await GetValueAsJson();
            return ConvertJsonToCsv(json);
        }

        /// <summary>
        /// If the root's first property holds an array, that array alone becomes the table;
        /// otherwise every root property becomes a column of a single row. For example, {"count":
        /// 3} gives a header line "count" and a data line "3", each quoted. A root that is not an
        /// object, or is an empty object, gives an empty string.
        /// </summary>
        private static string ConvertJsonToCsv(string json)
        {
            // The using declaration disposes the parsed document, which rents pooled memory, once
            // the method returns.
            using var document = JsonDocument.Parse(json);
            StringBuilder csv = new StringBuilder();

            var rootElement = document.RootElement;
            if (rootElement.ValueKind == JsonValueKind.Object &&
                rootElement.EnumerateObject().Any())
            {
                var firstProperty = rootElement.EnumerateObject().First();
                if (firstProperty.Value.ValueKind == JsonValueKind.Array)
                {
                    ProcessArray(firstProperty.Value, csv);
                }
                else
                {
                    // Flatten object to CSV with one row
                    var headers = rootElement.EnumerateObject().Select(p => p.Name);
                    // Cells are quoted and escaped the same way as in ProcessArray.
                    csv.AppendLine(string.Join(",", headers.Select(header => $"\"{header}\"")));

                    var values = headers.Select(header =>
                    {
                        rootElement.TryGetProperty(header, out var val);
                        // Quotes inside a cell are doubled, so the text He said "hi" becomes "He
                        // said ""hi""".
                        var escaped = FlattenJsonValue(val).Replace("\"", "\"\"");
                        return $"\"{escaped}\"";
                    });
                    csv.AppendLine(string.Join(",", values));
                }
            }
            return csv.ToString();
        }

        /// <summary>
        /// Headers come from the first element only. Keys that appear only in later elements are
        /// dropped, and a missing key gives an empty cell. An empty array gives no output, and an
        /// array whose first element is not an object gives one quoted cell per element.
        /// </summary>
        private static void ProcessArray(JsonElement array, StringBuilder csv)
        {
            // On an empty array, FirstOrDefault returns a default JsonElement, whose kind is
            // Undefined, so control takes the non-object branch.
            var first = array.EnumerateArray().FirstOrDefault();
            if (first.ValueKind != JsonValueKind.Object)
            {
                foreach (var item in array.EnumerateArray())
                {
                    csv.AppendLine($"\"{FlattenJsonValue(item).Replace("\"", "\"\"")}\"");
                }
                return;
            }

            // Assume the array contains objects
            var headers = first.EnumerateObject()
                .Select(p => p.Name);
            csv.AppendLine(string.Join(",", headers.Select(header => $"\"{header}\"")));

            foreach (var element in array.EnumerateArray())
            {
                var values = headers.Select(header =>
                {
                    element.TryGetProperty(header, out var val);
                    var escaped = FlattenJsonValue(val).Replace("\"", "\"\"");
                    return $"\"{escaped}\"";
                });
                csv.AppendLine(string.Join(",", values));
            }
        }

        /// <summary>
        /// Objects and arrays are re-serialized without indentation, so a nested value stays on one
        /// line in its cell; strings come out unquoted, and null or missing values give an empty
        /// string.
        /// </summary>
        private static string FlattenJsonValue(JsonElement value)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.Object:
                    return JsonSerializer.Serialize(value);
                case JsonValueKind.Array:
                    return JsonSerializer.Serialize(value);
                default:
                    return value.ToString();
            }
        }

        public abstract ValueTask<string> GetValueAsFlowScript(string indent = "    ");

        /// <summary>
        /// The default start-step code is just the indented name, for example "    count";
        /// overrides can emit a value as well.
        /// </summary>
        public virtual ValueTask<string> GetStartStepCode(string trinketName, string indent = "    ")
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(indent + trinketName);
            return new ValueTask<string>(sb.ToString());
        }

        public abstract ValueTask<string> SaveToDisk();
        /// <summary>
        /// Returns the chosen path once the bytes are written, or an empty string when the dialog
        /// is cancelled or reading or writing fails.
        /// </summary>
        protected Task<string> PromptSaveBinaryStreamTrinketToDisk(BinaryStreamTrinket binaryStreamTrinket, string defaultFilename = null)
        {
            var tcs = new TaskCompletionSource<string>();
            // The async lambda runs as an Action, so Invoke returns at its first await; the caller
            // waits on the completion source instead, and every branch sets a result, so the task
            // always completes.
            _dispatcherService.Invoke(async () =>
            {
                var savePath = _saveFileDialogService.ShowDialog(defaultFilename);

                if (!string.IsNullOrEmpty(savePath))
                {
                    try
                    {
                        var fileBytes = await binaryStreamTrinket.ToByteArray();
                        _fileService.WriteAllBytes(savePath, fileBytes);
                        tcs.TrySetResult(savePath);
                    }
                    catch
                    {
                        tcs.TrySetResult(string.Empty);
                    }
                }
                else
                {
                    tcs.TrySetResult(string.Empty);
                }

                return;
            });
            return tcs.Task;
        }

        public abstract Trinket ParseNewTrinketFromString(string stringValue);
        public abstract ValueTask<bool> ContainsText(string searchText, CancellationToken cancellationToken, bool searchTrinketName = true);
        public abstract ValueTask<object> GetAnonymizedValue();

        public virtual ValueTask<string> ToTableTaskPasteBucketXml()
        {
            return new ValueTask<string>(string.Empty);
        }

        /// <summary>
        /// The key and start index pass through to position and identify the single script item in
        /// the payload.
        /// </summary>
        public virtual async ValueTask<string> ToScriptTaskPasteBucketXml(Guid? key = null, int startIndex = 0)
        {
            var name = TrinketName;
            var flowScript = await ToFlowScript();
            return await CreateFlowScriptTaskXml(name, flowScript, key, startIndex);
        }

        public virtual async ValueTask<string> ToAssignmentTaskPasteBucketXml()
        {
            var targetVariableName = TrinketName;
            var expression = await GetValueAsFlowScript("    ");
            // The expression is wrapped in braces; for a value of 3 it becomes {3}.
            return await CreateAssignmentTaskXml(targetVariableName, "{" + expression + "}");
        }

        /// <summary>
        /// For a variable count whose flow-script value is 3, this yields "let count = 3;", a line
        /// break, then "return count;".
        /// </summary>
        public virtual async ValueTask<string> ToFlowScript()
        {
            // This serializes the object into a flow script
            var flowScript = new StringBuilder();
            flowScript.Append("let " + TrinketName + " = ");
            flowScript.Append(await GetValueAsFlowScript("    "));
            flowScript.Append(";");
            flowScript.AppendLine();

            flowScript.Append("return " + TrinketName + ";");

            return flowScript.ToString();
        }

        /// <summary>
        /// With the default GetStartStepCode, this gives "[", a line break, "    count", a line
        /// break, "]".
        /// </summary>
        public async ValueTask<string> ToStartStepCode()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            sb.AppendLine();
            sb.Append(await GetStartStepCode(TrinketName, "    "));
            sb.AppendLine();
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// Creates the standard XML header for a Flow Editor Task element.
        /// </summary>
        /// <returns>The root XElement for the task.</returns>
        protected XElement CreateFlowTaskXmlHeader()
        {
            // The root declares the xsi and xsd prefixes so the xsi:type and xsi:nil attributes
            // added by the child builders are written with the xsi prefix.
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
            XNamespace xsd = "http://www.w3.org/2001/XMLSchema";

            return new XElement("Container",
                    new XAttribute(XNamespace.Xmlns + "xsi", xsi),
                    new XAttribute(XNamespace.Xmlns + "xsd", xsd)
                );
        }

        /// <summary>
        /// Creates a Flow Task Label element.
        /// </summary>
        protected XElement CreateFlowTaskLabelElement(int id, int parentItemId, string text, int x, int y, int width, int height)
        {
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

            // The label points at its item through ParentItemId; the callers place it at y 53,
            // just below the 42-pixel-high item.
            var label = new XElement("Base",
                new XAttribute(xsi + "type", "Label"),
                new XElement("Id", id.ToString()),
                new XElement("ParentItemId", parentItemId.ToString()),
                new XElement("Text", text),
                new XElement("Location",
                    new XElement("X", x.ToString()),
                    new XElement("Y", y.ToString())
                ),
                new XElement("Size",
                    new XElement("Width", width.ToString()),
                    new XElement("Height", height.ToString())
                ));

            return label;
        }

        /// <summary>
        /// Creates the base element for any Flow Task item.
        /// </summary>
        protected XElement CreateFlowTaskItemBaseElement(XElement tag, int id, string itemType, int x = 1, int y = 0,
            int width = 42, int height = 42, string key = "fc4b808d-669f-4a6b-a3a6-54ced347f95a",
            IEnumerable<string> incomingIds = null, IEnumerable<string> outgoingIds = null)
        {
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

            // The IncomingConnectorIds and OutgoingConnectorIds elements are always present, so
            // they are written even when no ids are given; ItemColor is marked nil.
            var baseElement = new XElement("Base",
                    new XAttribute(xsi + "type", "Item"),
                    tag,
                    new XElement("Id", id.ToString()),
                    new XElement("IncomingConnectorIds"),
                    new XElement("OutgoingConnectorIds"),
                    new XElement("Type", itemType),
                    new XElement("Location",
                            new XElement("X", x.ToString()),
                            new XElement("Y", y.ToString())
                        ),
                    new XElement("Size",
                            new XElement("Width", width.ToString()),
                            new XElement("Height", height.ToString())
                        ),
                    new XElement("ItemColor", new XAttribute(xsi + "nil", "true")),
                    new XElement("Key", key)
                );

            if (incomingIds != null)
            {
                foreach (var incomingId in incomingIds)
                {
                    // Each connector id becomes its own string child element.
                    baseElement.Element("IncomingConnectorIds").Add(new XElement("string", incomingId));
                }
            }

            if (outgoingIds != null)
            {
                foreach (var outgoingId in outgoingIds)
                {
                    baseElement.Element("OutgoingConnectorIds").Add(new XElement("string", outgoingId));
                }
            }

            return baseElement;
        }

        /// <summary>
        /// Creates the XML payload for a script task.
        /// </summary>
        /// <param name="outputVariableName">The name of the variable to store the output of the script.</param>
        /// <param name="flowScript">The Flow Script to execute.</param>
        /// <param name="key">An optional key for the task.</param>
        /// <returns>The XML string representation of the task.</returns>
        private Task<string> CreateFlowScriptTaskXml(string outputVariableName, string flowScript, Guid? key = null, int startIndex = 0)
        {
            // Without a caller-supplied key, each call produces a new random key.
            var keyValue = key ?? Guid.NewGuid();
            XNamespace xsd = "http://www.w3.org/2001/XMLSchema";
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

            var container = CreateFlowTaskXmlHeader();
            var elements = new XElement("Elements");

            // Create Tag Object.
            var tag = new XElement("Tag",
                new XAttribute(xsi + "type", "ScriptTaskConfiguration"),
                new XElement("Script", flowScript),
                new XElement("TargetVariableName", outputVariableName));

            // Create Item.
            var item = CreateFlowTaskItemBaseElement(tag, startIndex + 2, "ScriptTaskItem", x: 52 * (startIndex / 2), key: keyValue.ToString());

            elements.Add(item);
            // The label sits 4 pixels left of the item, at x 100 for startIndex 4 or x -4 for
            // startIndex 0.
            elements.Add(CreateFlowTaskLabelElement(startIndex + 1, startIndex + 2, outputVariableName, 52 * (startIndex / 2) + -4, 53, 49, 13));
            container.Add(elements);

            // The declaration is written with standalone set to no; Save writes the whole document
            // into the StringWriter, whose text is returned.
            var document = new XDocument(new XDeclaration("1.0", "UTF-8", "no"), container);
            var writer = new StringWriter();
            document.Save(writer, SaveOptions.None);

            return Task.FromResult(writer.ToString());
        }

        /// <summary>
        /// Creates the XML payload for an assignment task.
        /// </summary>
        /// <param name="targetVariableName">The variable to assign the value to.</param>
        /// <param name="expression">The expression to assign.</param>
        /// <returns>The XML string representation of the task.</returns>
        private Task<string> CreateAssignmentTaskXml(string targetVariableName, string expression)
        {
            XNamespace xsd = "http://www.w3.org/2001/XMLSchema";
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

            var container = CreateFlowTaskXmlHeader();
            var elements = new XElement("Elements");

            // Create Tag Object.
            var tag = new XElement("Tag",
                        new XAttribute(xsi + "type", "AssignmentConfiguration"),
                        new XElement("Assignments",
                            new XElement("Assignment",
                                new XElement("TargetVariable", targetVariableName),
                                new XElement("Expression", expression))
                            )
                        );

            // Create Item.
            var item = CreateFlowTaskItemBaseElement(tag, 2, "AssignmentItem", 0, 0, 42, 42, "c2ed2d71-4f0c-4889-ba97-b06186559742");

            elements.Add(item);
            elements.Add(CreateFlowTaskLabelElement(1, 2, targetVariableName, -4, 53, 49, 13));
            container.Add(elements);

            var document = new XDocument(new XDeclaration("1.0", "UTF-8", "no"), container);
            var writer = new StringWriter();
            document.Save(writer, SaveOptions.None);

            return Task.FromResult(writer.ToString());
        }
    }
}
