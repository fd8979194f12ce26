/*
 * Sends label print jobs to a NiceLabel TCP server. The connector reads host and port in
 * Initialize, and ParseTask copies them into each task it builds from a task XML element, so
 * Initialize must run first or tasks get a null host and port 0. At run time a task resolves its
 * template strings against the workflow input and builds a nice_commands XML document. It writes
 * that document to a new TCP connection and returns "OK" once the write completes, without reading
 * any reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Connector.NiceLabel
{
    public class NiceLabelConnector : IFlowConnector
    {
        /// <summary>
        /// Parse looks up the variables element and its variable children in this namespace, but it
        /// reads the printer, label and qty attributes without one.
        /// </summary>
        public static XNamespace Namespace => "http://elberix.se/connector/nicelabel/1.0";

        private const string CONFIG_HOST_TAG = "host";
        private const string CONFIG_PORT_TAG = "port";

        /// <summary>
        /// Host and port are copied into each task by ParseTask, so a task keeps the values that
        /// were set when it was parsed.
        /// </summary>
        private string host;
        private int port;

        public void Initialize(IReadOnlyDictionary<string, string> configuration,
            IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId)
        {
            // Keys other than host and port are ignored, and a key that is absent leaves its field
            // at its default (host null, port 0).
            foreach (var key in configuration.Keys)
            {
                var value = configuration[key];
                switch (key)
                {
                    case CONFIG_HOST_TAG:
                        host = value;
                        break;
                    case CONFIG_PORT_TAG:
                        // A value that is not an integer, such as "abc", stores -1 instead of
                        // throwing, so the error appears only when a task opens its TcpClient and
                        // the constructor rejects the out-of-range port.
                        if (!int.TryParse(value, out port))
                        {
                            port = -1;
                        }
                        break;
                }
            }

            InstanceName = connectorInstanceName;
            ConnectorId = connectorId;
        }

        public bool HasCachableTasks => false;
        public Guid? ConnectorId { get; private set; }
        public bool RequiresAuthentication => false;

        /// <summary>
        /// Accepts any user and password, which matches RequiresAuthentication being false.
        /// </summary>
        public bool TestCredentials(string user, string password)
        {
            return true;
        }


        /// <summary>
        /// Parse throws InvalidOperationException on bad elements; host and port are filled in
        /// afterwards because the task element does not contain them.
        /// </summary>
        public IFlowConnectorTask ParseTask(XElement element)
        {
            var configuration = NiceLabelConnectorTaskConfiguration.Parse(element);
            configuration.Host = this.host;
            configuration.Port = this.port;
            return new NiceLabelConnectorTask(configuration);
        }

        /// <summary>
        /// Returns the same dictionary instance unchanged; the auth variant below does the same.
        /// </summary>
        public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        public Dictionary<string, string> GetClientCredentials()
        {
            return new Dictionary<string, string>();
        }

        public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
        {
            get
            {
                yield return new ConnectorConfigurationKey(CONFIG_HOST_TAG, "NiceLabel TCP Server Address");
                yield return new ConnectorConfigurationKey(CONFIG_PORT_TAG, "Port Number", ConnectorConfigurationKey.DataType.Integer, false);
            }
        }

        public string InstanceName { get; private set; }
    }

    internal class NiceLabelConnectorTask : FlowConnectorTask, IFlowConnectorTask
    {
        /// <summary>
        /// These templates are resolved again on every Execute call against that call's input.
        /// </summary>
        private readonly TemplateString printerName;
        private readonly TemplateString labelPath;
        private readonly TemplateString qty;
        private readonly Dictionary<string, TemplateString> variables;
        private readonly TemplateString jobName;
        /// <summary>
        /// Address and port come from the connector's configuration, not from the task element.
        /// </summary>
        private readonly string niceLabelAddress;
        private readonly int niceLabelPort;

        public NiceLabelConnectorTask(NiceLabelConnectorTaskConfiguration configuration)
        {
            // Every template is built with the default FlowScriptVersion.
            this.printerName = new TemplateString(configuration.PrinterName, default(FlowScriptVersion));
            this.labelPath = new TemplateString(configuration.LabelPath, default(FlowScriptVersion));
            this.qty = new TemplateString(configuration.Quantity, default(FlowScriptVersion));
            this.jobName = new TemplateString(configuration.JobName, default(FlowScriptVersion));
            this.variables =
                configuration.Variables.ToDictionary(pair => pair.Key, pair => new TemplateString(pair.Value, default(FlowScriptVersion)));
            this.niceLabelAddress = configuration.Host;
            this.niceLabelPort = configuration.Port;
        }

        public bool IsReversible => true;

        public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            // jobName is not in this list, so it is not offered as a parameter template, checked
            // for errors or searched; FindErrors and TrySearch build the same list.
            var templates = new List<TemplateString> {printerName, labelPath, qty};
            templates.AddRange(variables.Values);
            return base.GetParameterTemplates(templates, variableSpace, true);
        }

        public WorkflowVariable GetOutputVariable(string targetName)
        {
            return null;
        }

        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            var templates = new List<TemplateString> {printerName, labelPath, qty};
            templates.AddRange(variables.Values);
            return base.FindErrors(templates, variableSpace);
        }

        public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
        {
            var templates = new List<TemplateString> { printerName, labelPath, qty };
            templates.AddRange(variables.Values);
            return base.TrySearch(templates, searchCondition, out searchMatch);
        }

        public async Task<Trinket> Execute(
            IReadOnlyDictionary<string, Trinket> input,
            string userName,
            string password,
            IEnumerable<ITaskAuthorization> taskAuthorization,
            ITreasurer treasurer,
            IPackingKit packingKit,
            ITableTrinketFactory tableFactory,
            TimeMeasurement timeMeasurement)
        {
            // The timing scope wraps document generation and the network write, so its duration
            // includes the TCP round trip.
            using (var executeTimeMeasurement = timeMeasurement.Spawn("NICELABEL_CONNECTOR_TASK_EXECUTE"))
            {
                executeTimeMeasurement.LogContextDebug("Execute start.");


                var trinketDictionary = TrinketDictionary.FromReadOnlyDictionary(input);
                // The document is fully resolved before the connection opens, so a template that
                // fails to resolve throws before any network traffic.
                var document = await GenerateDocument(trinketDictionary);

                using (var stream = new MemoryStream())
                {
                    // Save writes the utf-8 declaration built in GenerateDocument into the memory
                    // buffer.
                    document.Save(stream);
                    using (var client = new TcpClient(niceLabelAddress, niceLabelPort))
                    {
                        using (var ns = client.GetStream())
                        {
                            // GetBuffer returns the stream's whole internal array, which can be
                            // longer than the data, so the write is limited to stream.Length
                            // bytes.
                            ns.Write(stream.GetBuffer(), 0, (int)stream.Length);
                            return StringTrinket.Create("OK");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The label, printer, job name and quantity templates are awaited one after another, and
        /// then each variable becomes a &lt;variable name="key"&gt;value&lt;/variable&gt; element
        /// inside print_job. For example, Variables {"Serial": "A1"} gives &lt;variable
        /// name="Serial"&gt;A1&lt;/variable&gt;. identical_copies and skip are always fixed at 1
        /// and 0.
        /// </summary>
        private async Task<XDocument> GenerateDocument(TrinketDictionary inputDictionary)
        {
            var header = new XDeclaration("1.0", "utf-8", "yes");
            return new XDocument(header,
                new XElement("nice_commands", new XAttribute("quit", "false"),
                    new XElement("label", new XAttribute("name", await this.labelPath.ResolveToString(inputDictionary)),
                        new XAttribute("close", "true"),
                        new XElement("print_job",
                            new XAttribute("printer", await this.printerName.ResolveToString(inputDictionary)),
                            new XAttribute("job_name", await this.jobName.ResolveToString(inputDictionary)),
                            new XAttribute("quantity", await this.qty.ResolveToString(inputDictionary)),
                            new XAttribute("identical_copies", "1"),
                            new XAttribute("skip", "0"),
                        await variables.SelectAsyncValue(
                            async p => new XElement("variable", new XAttribute("name", p.Key), await p.Value.ResolveToString(inputDictionary))))))
            );
        }
    }

    internal class NiceLabelConnectorTaskConfiguration
    {
        /// <summary>
        /// Intersect returns the items of this list, in this list's order, that also appear among
        /// the element's attribute names. SequenceEqual against the same list therefore passes only
        /// when all three are present. An element with label and qty but no printer gives {label,
        /// qty}, which fails the check.
        /// </summary>
        private static readonly List<string> RequiredAttributes = new List<string>
        {
            "printer", "label", "qty"
        };

        internal string PrinterName { get; set; }
        internal string LabelPath { get; set; }
        internal string Quantity { get; set; }
        internal Dictionary<string, string> Variables { get; set; }
        internal string JobName { get; set; }
        internal string Host { get; set; }
        internal int Port { get; set; }

        public static NiceLabelConnectorTaskConfiguration Parse(XElement element)
        {
            // Names are compared with Name.ToString(), so a namespaced attribute such as
            // {ns}printer does not count as printer.
            var elementNames = RequiredAttributes.Intersect(element.Attributes().Select(x => x.Name.ToString()));

            if (!elementNames.SequenceEqual(RequiredAttributes))
            {
                throw new InvalidOperationException("NiceLabelConnector task configuration not valid, missing attribute(s)");
            }

            var variablesElement = element.Element(NiceLabelConnector.Namespace + "variables");
            // The variables element must contain at least one variable child, or Parse throws.
            if (variablesElement == null || !variablesElement.Elements(NiceLabelConnector.Namespace + "variable").Any())
            {
                throw new InvalidOperationException("NiceLabelConnector task configuration not valid");
            }

            // JobName is always set to the fixed text "ElbeRix Flow".
            return new NiceLabelConnectorTaskConfiguration
            {
                PrinterName = element.Attribute("printer").Value,
                LabelPath = element.Attribute("label").Value,
                Quantity = element.Attribute("qty").Value,
                JobName = "ElbeRix Flow",
                Variables = variablesElement.Elements().ToDictionary(el => el.Attribute("name").Value, el => el.Value),
            };
        }
    }
}
