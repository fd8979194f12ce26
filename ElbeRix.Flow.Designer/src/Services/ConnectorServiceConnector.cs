/*
 * Represents connector-service tasks inside the Studio, where they can be parsed, edited, checked
 * and searched but not run. The connector parses each task element into a ConnectorServiceTask and
 * wraps it in a task object. That object answers parameter, output, error and search questions
 * from the parsed task. The editor parses the same element in Bind, shows its configuration text
 * and output schema in two text boxes, and writes them back when its contents are read. Execute
 * only throws, leaving the run to the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// The Studio's side of a connector that runs as a connector service: its tasks are read and
    /// checked here, but only the service runs them (through the server).
    /// </summary>
    public class ConnectorServiceConnector : IFlowConnector
    {
        /// <summary>
        /// Only the instance name and id are kept; the configuration and storage arguments are not
        /// used.
        /// </summary>
        public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId)
        {
            InstanceName = connectorInstanceName;
            ConnectorId = connectorId;
        }

        public string InstanceName { get; private set; }

        public Guid? ConnectorId { get; private set; }

        public bool HasCachableTasks => false;

        public bool RequiresAuthentication => false;

        /// <summary>
        /// No credentials are ever accepted, in line with RequiresAuthentication being false.
        /// </summary>
        public bool TestCredentials(string user, string password) => false;

        public IFlowConnectorTask ParseTask(XElement element) => new ConnectorServiceConnectorTask(ConnectorServiceTask.ParseTask(element, false));

        /// <summary>
        /// No configuration keys are offered. The configuration is exported unchanged, while the
        /// auth configuration and client credentials export as empty dictionaries.
        /// </summary>
        public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys => Enumerable.Empty<ConnectorConfigurationKey>();

        public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration) => configuration;

        public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration) => new Dictionary<string, string>();

        public Dictionary<string, string> GetClientCredentials() => new Dictionary<string, string>();
    }

    /// <summary>A connector service's task: its output schema, its issues (as errors) and its search text.</summary>
    public class ConnectorServiceConnectorTask : IFlowConnectorTask
    {
        public ConnectorServiceConnectorTask(ConnectorServiceTask task)
        {
            Task = task;
        }

        public ConnectorServiceTask Task { get; }

        /// <summary>
        /// Builds one template per variable mapping key, parsing its mapping as a template string;
        /// a null mapping parses as empty text. The result is complete at once, with nothing
        /// awaited.
        /// </summary>
        public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
            => System.Threading.Tasks.Task.FromResult(Task.VariableMappings.Keys.Select(k => new TaskParameterTemplate(k, Engine.Text.TemplateString.Parse(Task.VariableMappings[k] ?? string.Empty))));

        public WorkflowVariable GetOutputVariable(string targetName) => Task.GetOutputVariable(targetName);

        /// <summary>
        /// Each issue recorded on the parsed task becomes one error, so a task without issues
        /// reports none.
        /// </summary>
        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace) => Task.Issues.Select(i => new TaskConfigurationError(i));

        public bool IsReversible => Task.IsReversible;

        public string DesignerDescription => Task.SearchBasis ?? string.Empty;

        public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
        {
            // SearchBasis is tried before TaskConfig, null texts are skipped, and case is ignored.
            // A null term becomes empty, which IndexOf finds at 0, so any non-null text matches.
            // For example, with SearchBasis null and TaskConfig "GetOrders", the term "orders"
            // matches TaskConfig.
            var text = new[] { Task.SearchBasis, Task.TaskConfig }.FirstOrDefault(t => t != null && t.IndexOf(searchCondition.SearchTerm ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0);
            // The match carries the whole matching text, not just the matched part.
            searchMatch = text == null ? null : new SearchMatch(text);
            return text != null;
        }

        public IAuthorizationRequirements GetTaskAuthorizationRequirements(IAuthorizationConfiguration configuration = null) => null;

        /// <summary>
        /// Always throws, so nothing in the Studio may run these tasks.
        /// </summary>
        public Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorization,
            ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
            => throw new InvalidOperationException("A connector service task runs on its connector service, through the server.");
    }

    /// <summary>Edits a connector service's task: its configuration text (as the service reads it) and output schema.</summary>
    public class ConnectorServiceTaskEditor : IFlowConnectorTaskEditor
    {
        private readonly TextBox taskConfig = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both };
        private readonly TextBox outputVariable = new TextBox { Dock = DockStyle.Top };
        private readonly Panel panel = new Panel();
        /// <summary>
        /// Starts with an empty task so the members below have a task to use before Bind is called.
        /// </summary>
        private ConnectorServiceTask task = new ConnectorServiceTask();

        public ConnectorServiceTaskEditor()
        {
            // WinForms docks the last-added control first. So the label goes at the top, the
            // output box below it, and the configuration box fills the rest; changing the add
            // order changes this layout.
            panel.Controls.Add(taskConfig);
            panel.Controls.Add(outputVariable);
            panel.Controls.Add(new Label { Text = "Output schema", Dock = DockStyle.Top });
            // IsAcceptable depends only on the configuration text, so only its changes raise
            // AcceptableChanged.
            taskConfig.TextChanged += (s, e) => AcceptableChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
        {
            // Bind replaces the whole task, so edits kept from an earlier binding are dropped.
            task = ConnectorServiceTask.ParseTask(commandElementOrNull, false);
            taskConfig.Text = task.TaskConfig ?? string.Empty;
            outputVariable.Text = task.OutputVariable ?? string.Empty;
        }

        public IEnumerable<XElement> CommandElementContents
        {
            get
            {
                // This iterator runs only when enumerated: the box texts are copied into the task
                // at that moment, on every read of the contents, and a single element is produced.
                task.TaskConfig = taskConfig.Text;
                task.OutputVariable = outputVariable.Text;
                yield return task.ToXml();
            }
        }

        public Control Control => panel;

        public bool IsAcceptable => !string.IsNullOrWhiteSpace(taskConfig.Text);

        public bool IsReversible => task.IsReversible;

        public bool IsTrigger => false;

        /// <summary>
        /// Disabling the panel disables both text boxes along with it.
        /// </summary>
        public bool IsEditable
        {
            get => panel.Enabled;
            set => panel.Enabled = value;
        }

        public FlowConnectorOutputType RootOutputType => FlowConnectorOutputType.Any;

        public event EventHandler<EventArgs> AcceptableChanged;

        public event EventHandler<EventArgs> RootOutputTypeChanged;

        public event EventHandler<string> HelpContextChanged;

        /// <summary>The editor is closing: the edited text is kept in the task.</summary>
        public void OnClosing() => task.TaskConfig = taskConfig.Text;
    }
}
