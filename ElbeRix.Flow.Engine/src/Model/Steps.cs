/*
 * Defines the design-time step types of a workflow. Each step keeps its configuration and reports,
 * through GetNamesOfUsedVariables, the variable names its templates, rules, scripts and mappings
 * read. Each step also creates its runtime instance in CreateInstance. Most steps create their
 * instance at once, but the checkpoint step resolves its texts first and the user step initializes
 * its instance before returning it. Single-connection steps rely on the base class for their way
 * out. Decision, split and user steps keep their own connection lists and override AllConnections
 * and Disconnect to match. Overrides of ClearsVariableHistory, ScopeChange and IsReversible mark
 * steps that break the normal flow of variables or cannot be undone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>Where a workflow starts.</summary>
    [Serializable]
    public class WorkflowEntryPoint : SingleConnectionStep
    {
        /// <summary>
        /// An entry point carries no data nodes.
        /// </summary>
        public WorkflowEntryPoint(Workflow workflow) : base(workflow, Enumerable.Empty<DataNode>())
        {
        }

        /// <summary>
        /// Because of this flag, the scope analysis seeds the entry point with the globals only and
        /// never merges variables from earlier steps into it.
        /// </summary>
        public override bool ClearsVariableHistory => true;

        /// <summary>
        /// An entry point reads no variables.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => Enumerable.Empty<string>();

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new EntryPointInstance(this));
    }

    /// <summary>The start of a workflow a user (or a caller) starts, with its roles and start parameters.</summary>
    [Serializable]
    public class UserEntryPoint : WorkflowEntryPoint
    {
        /// <summary>
        /// By default the step has no roles and no start parameters, and it can be started without
        /// parameters.
        /// </summary>
        public UserEntryPoint(Workflow workflow) : this(workflow, Enumerable.Empty<string>(), new WorkflowVariableCollection(), true)
        {
        }

        public UserEntryPoint(Workflow workflow, IEnumerable<string> roles, WorkflowVariableCollection startParameters, bool startableWithoutParameters) : base(workflow)
        {
            // Roles are copied into a list, and a null list becomes empty.
            Roles = (roles ?? Enumerable.Empty<string>()).ToList();
            StartParameters = startParameters ?? new WorkflowVariableCollection();
            // The constructor's startableWithoutParameters is stored here under a different name.
            AllowParameterlessStart = startableWithoutParameters;
        }

        public IReadOnlyList<string> Roles { get; }

        public WorkflowVariableCollection StartParameters { get; }

        public bool AllowParameterlessStart { get; }
    }

    /// <summary>The end of a workflow: the variables it returns and, optionally, the workflow it links to.</summary>
    [Serializable]
    public class EndStep : WorkflowStep
    {
        public EndStep(Workflow workflow, IEnumerable<string> returnVariableNames, Guid linkedVersionIdentifier, Guid linkedWorkflowIdentifier, VariableMappingCollection linkedStartVariableMappings)
            : base(workflow, Enumerable.Empty<DataNode>())
        {
            // Every optional argument is normalized here, so the properties below are never null:
            // missing names and mappings become empty.
            ReturnVariableNames = (returnVariableNames ?? Enumerable.Empty<string>()).ToList();
            LinkedVersionIdentifier = linkedVersionIdentifier;
            LinkedWorkflowIdentifier = linkedWorkflowIdentifier;
            LinkedStartVariableMappings = linkedStartVariableMappings ?? VariableMappingCollection.Empty();
        }

        public IReadOnlyList<string> ReturnVariableNames { get; }

        public Guid LinkedVersionIdentifier { get; }

        public Guid LinkedWorkflowIdentifier { get; }

        public VariableMappingCollection LinkedStartVariableMappings { get; }

        public override bool ScopeChange => true;

        /// <summary>
        /// An end step has no ways out.
        /// </summary>
        public override IEnumerable<Connection> AllConnections => Enumerable.Empty<Connection>();

        /// <summary>
        /// Since there are no connections, every call fails.
        /// </summary>
        public override void Disconnect(Connection connection) => throw new ElbeRix.Framework.ProgrammerSanityException("An end step has no connections");

        /// <summary>
        /// For example, return names [Total] plus a mapping "{Order.Id}" report Total and the names
        /// that template reads; a null expression is parsed as empty text.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() =>
            ReturnVariableNames.Concat(LinkedStartVariableMappings.SelectMany(m => TemplateString.Parse(m.MappingExpression ?? string.Empty).GetUsedVariableNames()));

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new EndStepInstance(this));
    }

    /// <summary>Enters an included workflow: its start variables are mapped from the including one in a scope of their own.</summary>
    [Serializable]
    public class PushStep : SingleConnectionStep
    {
        public PushStep(Workflow workflow, Guid versionIdentifier) : base(workflow, Enumerable.Empty<DataNode>())
        {
            // Guid.Empty is stored as null, so "no version" is tested with VersionId == null.
            VersionId = versionIdentifier == Guid.Empty ? null : versionIdentifier;
        }

        public Guid? VersionId { get; }

        /// <summary>
        /// This can be set after construction and may stay null; the variable listing below treats
        /// null as no mappings.
        /// </summary>
        public VariableMappingCollection StartVariableMappings { get; set; }

        public override bool ScopeChange => true;

        public override IEnumerable<string> GetNamesOfUsedVariables() =>
            (StartVariableMappings ?? VariableMappingCollection.Empty()).SelectMany(m => TemplateString.Parse(m.MappingExpression ?? string.Empty).GetUsedVariableNames());

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new PushStepInstance(this));
    }

    /// <summary>Leaves an included workflow: its return variables come back as a record of the including one.</summary>
    [Serializable]
    public class PopStep : SingleConnectionStep
    {
        public PopStep(Workflow workflow, IEnumerable<string> returnVariableNames) : base(workflow, Enumerable.Empty<DataNode>())
        {
            ReturnVariableNames = (returnVariableNames ?? Enumerable.Empty<string>()).ToList();
        }

        public IReadOnlyList<string> ReturnVariableNames { get; }

        /// <summary>
        /// This can be set after construction; the constructor leaves it null.
        /// </summary>
        public string OutputRecordName { get; set; }

        public override bool ScopeChange => true;

        /// <summary>
        /// Only the returned names count as read; the output record name is written, not read.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => ReturnVariableNames;

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new PopStepInstance(this));
    }

    /// <summary>Runs a connector task.</summary>
    [Serializable]
    public class MachineStep : SingleConnectionStep
    {
        public MachineStep(Workflow workflow, string connectorTaskIdentifier, string connectorName, LocalizedTemplateString clientMessage, IEnumerable<TaskParameterTemplate> parameters,
            bool isReversible, string targetVariableName, string offlineScript, IEnumerable<DataNode> dataNodes) : base(workflow, dataNodes)
        {
            ConnectorTaskIdentifier = connectorTaskIdentifier;
            ConnectorName = connectorName;
            ClientMessage = clientMessage ?? LocalizedTemplateString.Empty;
            // The parameters are copied into a list, and a null list becomes empty.
            Parameters = (parameters ?? Enumerable.Empty<TaskParameterTemplate>()).ToList();
            Reversible = isReversible;
            TargetVariableName = targetVariableName;
            OfflineScript = offlineScript;
        }

        public string ConnectorTaskIdentifier { get; }

        public string ConnectorName { get; }

        public LocalizedTemplateString ClientMessage { get; }

        public IReadOnlyList<TaskParameterTemplate> Parameters { get; }

        public bool Reversible { get; }

        /// <summary>
        /// Reversibility comes from the constructor's isReversible flag.
        /// </summary>
        public override bool IsReversible => Reversible;

        public string TargetVariableName { get; }

        /// <summary>The script an offline lane runs instead of the connector task.</summary>
        public string OfflineScript { get; }

        /// <summary>
        /// Only parameter templates count as read; the client message and the offline script add no
        /// names here.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => Parameters.SelectMany(p => p.Template.GetUsedVariableNames());

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new MachineStepInstance(this));
    }

    /// <summary>Sets a variable to the value of a template.</summary>
    [Serializable]
    public class Assignment
    {
        public Assignment(string targetVariable, TemplateString expression)
        {
            TargetVariable = targetVariable;
            // A null expression becomes an empty template, so callers can call
            // GetUsedVariableNames without a null check.
            Expression = expression ?? TemplateString.Empty;
        }

        public string TargetVariable { get; }

        public TemplateString Expression { get; }

        public override string ToString() => TargetVariable + " = " + Expression;
    }

    /// <summary>
    /// Carries out a list of assignments. The params constructor gives a step without data nodes.
    /// </summary>
    [Serializable]
    public class AssignmentStep : SingleConnectionStep
    {
        public AssignmentStep(Workflow workflow, params Assignment[] assignments) : this(workflow, assignments, Enumerable.Empty<DataNode>())
        {
        }

        public AssignmentStep(Workflow workflow, IEnumerable<Assignment> assignments, IEnumerable<DataNode> dataNodes) : base(workflow, dataNodes)
        {
            Assignments = (assignments ?? Enumerable.Empty<Assignment>()).ToList();
        }

        public IReadOnlyList<Assignment> Assignments { get; }

        /// <summary>
        /// Only the expressions count as read; target variables are written, not read.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => Assignments.SelectMany(a => a.Expression.GetUsedVariableNames());

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new AssignmentStepInstance(this));
    }

    /// <summary>Runs a FlowScript program; what it returns goes into the target variable ("_" drops it).</summary>
    [Serializable]
    public class ScriptStep : SingleConnectionStep
    {
        public ScriptStep(Workflow workflow, string script, string targetVariableName, FlowScriptVersion version, IEnumerable<DataNode> dataNodes) : base(workflow, dataNodes)
        {
            // A null script becomes empty text, and a null target becomes "_", which drops the
            // result.
            Script = script ?? string.Empty;
            TargetVariableName = targetVariableName ?? "_";
            Version = version;
        }

        public string Script { get; }

        public string TargetVariableName { get; }

        public FlowScriptVersion Version { get; }

        /// <summary>
        /// Each call builds a new program from the stored script and version.
        /// </summary>
        public FlowScriptProgram CreateProgram() => new FlowScriptProgram(Script, new FlowScriptContext(Version));

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            // The script is parsed again on every call to find the names it reads.
            return CreateProgram().GetUsedVariableNames();
        }

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new ScriptStepInstance(this));
    }

    /// <summary>Sets a variable to a table entered in the designer.</summary>
    [Serializable]
    public class TableStep : SingleConnectionStep
    {
        public TableStep(Workflow workflow, Trinket table, string targetVariableName, IEnumerable<DataNode> dataNodes) : base(workflow, dataNodes)
        {
            // The given table is stored as it is, and its cells read no variables.
            Table = table;
            TargetVariableName = targetVariableName;
        }

        public Trinket Table { get; }

        public string TargetVariableName { get; }

        public override IEnumerable<string> GetNamesOfUsedVariables() => Enumerable.Empty<string>();

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new TableStepInstance(this));
    }

    /// <summary>Stops the workflow with a message unless its rules hold.</summary>
    [Serializable]
    public class AssertionStep : SingleConnectionStep
    {
        public AssertionStep(LocalizedTemplateString errorMessage, RuleSet rules, Workflow workflow, IEnumerable<DataNode> dataNodes) : base(workflow, dataNodes)
        {
            ErrorMessage = errorMessage ?? LocalizedTemplateString.Empty;
            // Null rules become RuleSet.No.
            Rules = rules ?? RuleSet.No;
        }

        public LocalizedTemplateString ErrorMessage { get; }

        public RuleSet Rules { get; }

        public override IEnumerable<string> GetNamesOfUsedVariables() => Rules.GetUsedVariableNames();

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new AssertionStepInstance(this));
    }

    /// <summary>Reports a checkpoint (title and text) to the host.</summary>
    [Serializable]
    public class CheckpointStep : SingleConnectionStep
    {
        public CheckpointStep(Workflow workflow, LocalizedTemplateString title, LocalizedTemplateString text, IEnumerable<DataNode> dataNodes) : base(workflow, dataNodes)
        {
            Title = title ?? LocalizedTemplateString.Empty;
            Text = text ?? LocalizedTemplateString.Empty;
        }

        public LocalizedTemplateString Title { get; }

        public LocalizedTemplateString Text { get; }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            // Null templates for a language are skipped, and Distinct keeps a name used in both
            // title and text from appearing twice.
            return Title.Templates.Values.Concat(Text.Templates.Values).Where(t => t != null).SelectMany(t => t.GetUsedVariableNames()).Distinct();
        }

        /// <summary>
        /// The title is resolved first and the text second, both in the runtime context's language,
        /// before the instance exists.
        /// </summary>
        protected override async Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            new CheckpointStepInstance(this, await Title.ResolveToString(trinkets, runtimeContext.LanguageCode).ConfigureAwait(false),
                await Text.ResolveToString(trinkets, runtimeContext.LanguageCode).ConfigureAwait(false));
    }

    /// <summary>Reports the values of some variables under a name to the host's event receiver.</summary>
    [Serializable]
    public class LogPointStep : SingleConnectionStep
    {
        public LogPointStep(Workflow workflow, string name, IEnumerable<VariableUsage> variables, IEnumerable<DataNode> dataNodes) : base(workflow, dataNodes)
        {
            Name = name ?? string.Empty;
            // Null entries are dropped so that RootName can be read from every entry below.
            Variables = (variables ?? Enumerable.Empty<VariableUsage>()).Where(v => v != null).ToList();
        }

        public string Name { get; }

        public IReadOnlyList<VariableUsage> Variables { get; }

        /// <summary>
        /// Each usage reports only its root name.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => Variables.Select(v => v.RootName);

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new LogPointStepInstance(this));
    }

    /// <summary>Waits for an event on the device (BLE, timer, scanner); on the server it passes on.</summary>
    [Serializable]
    public class EventStep : SingleConnectionStep
    {
        public EventStep(Workflow workflow, EventTriggerConfiguration configuration) : base(workflow, Enumerable.Empty<DataNode>())
        {
            Configuration = configuration;
        }

        public EventTriggerConfiguration Configuration { get; }

        /// <summary>
        /// A missing configuration or filter reads no variables.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => Configuration?.Filter?.GetUsedVariableNames() ?? Enumerable.Empty<string>();

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new EventStepInstance(this));
    }

    /// <summary>Gives the work to the roles of another lane (or to the server).</summary>
    [Serializable]
    public class HandoverStep : SingleConnectionStep
    {
        public HandoverStep(Workflow workflow, IEnumerable<string> roles, bool sendGroupPushNotifications, LocalizedTemplateString groupPushNotification, LocalizedTemplateString taskName,
            TemplateString userOverrideExpression, TemplateString roleOverrideExpression) : base(workflow, Enumerable.Empty<DataNode>())
        {
            // Roles are copied, and every null text becomes empty; the override expressions stay
            // as given and may be null.
            Roles = (roles ?? Enumerable.Empty<string>()).ToList();
            SendGroupPushNotifications = sendGroupPushNotifications;
            GroupPushNotification = groupPushNotification ?? LocalizedTemplateString.Empty;
            TaskName = taskName ?? LocalizedTemplateString.Empty;
            UserOverrideExpression = userOverrideExpression;
            RoleOverrideExpression = roleOverrideExpression;
        }

        public IReadOnlyList<string> Roles { get; }

        public bool SendGroupPushNotifications { get; }

        public LocalizedTemplateString GroupPushNotification { get; }

        public LocalizedTemplateString TaskName { get; }

        public TemplateString UserOverrideExpression { get; }

        public TemplateString RoleOverrideExpression { get; }

        /// <summary>A handover that names no role and no user goes to the server, which runs the machine steps that follow.</summary>
        public bool HandoverToMachine => Roles.Count == 0 && (UserOverrideExpression?.IsEmpty ?? true) && (RoleOverrideExpression?.IsEmpty ?? true);

        /// <summary>
        /// A handover cannot be undone.
        /// </summary>
        public override bool IsReversible => false;

        /// <summary>
        /// Only the override expressions read variables, and a null expression adds nothing; the
        /// role names are constants.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() =>
            (UserOverrideExpression?.GetUsedVariableNames() ?? Enumerable.Empty<string>()).Concat(RoleOverrideExpression?.GetUsedVariableNames() ?? Enumerable.Empty<string>());

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new HandoverStepInstance(this));
    }

    /// <summary>Where the work handed over is picked up in the target lane.</summary>
    [Serializable]
    public class PickupStep : SingleConnectionStep
    {
        public PickupStep(Workflow workflow) : base(workflow, Enumerable.Empty<DataNode>())
        {
        }

        public override IEnumerable<string> GetNamesOfUsedVariables() => Enumerable.Empty<string>();

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new PickupStepInstance(this));
    }

    /// <summary>Waits until every parallel track of its group arrived, then goes on with their values joined.</summary>
    [Serializable]
    public class JoinStep : SingleConnectionStep
    {
        public JoinStep(Workflow workflow) : base(workflow, Enumerable.Empty<DataNode>())
        {
        }

        /// <summary>
        /// A join cannot be undone.
        /// </summary>
        public override bool IsReversible => false;

        public override IEnumerable<string> GetNamesOfUsedVariables() => Enumerable.Empty<string>();

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new JoinStepInstance(this));
    }

    /// <summary>A guarded way out of a decision.</summary>
    [Serializable]
    public class RuleConnection : Connection
    {
        public RuleConnection(WorkflowStep target, RuleSet rules) : base(target)
        {
            Rules = rules;
        }

        public RuleSet Rules { get; }
    }

    /// <summary>Goes the first way whose rules hold, else the fallback way.</summary>
    [Serializable]
    public class DecisionStep : WorkflowStep
    {
        /// <summary>
        /// Kept in the order they were added, which is also the order AllConnections lists them.
        /// </summary>
        private readonly List<RuleConnection> ruleConnections = new List<RuleConnection>();

        public DecisionStep(Workflow workflow, IEnumerable<DataNode> dataNodes) : base(workflow, dataNodes)
        {
        }

        public IEnumerable<RuleConnection> RuleConnections => ruleConnections;

        public Connection FallbackConnection { get; private set; }

        /// <summary>
        /// Rule connections come first and the fallback, when set, comes last.
        /// </summary>
        public override IEnumerable<Connection> AllConnections =>
            ruleConnections.Cast<Connection>().Concat(FallbackConnection == null ? Enumerable.Empty<Connection>() : new[] { FallbackConnection });

        public void ConnectWithRules(RuleSet rules, WorkflowStep target) => ruleConnections.Add(new RuleConnection(target, rules));

        /// <summary>
        /// Replaces any earlier fallback.
        /// </summary>
        public void ConnectFallback(WorkflowStep target) => FallbackConnection = new Connection(target);

        public override void Disconnect(Connection connection)
        {
            // Removing the fallback just clears it. Any other connection must be one of the rule
            // connections; anything that is not a RuleConnection fails the cast and is reported as
            // non-existent.
            if (connection == FallbackConnection)
            {
                FallbackConnection = null;
            }
            else if (!ruleConnections.Remove(connection as RuleConnection))
            {
                throw new ElbeRix.Framework.ProgrammerSanityException("Non-existent connection");
            }
        }

        /// <summary>
        /// The fallback has no rules, so only the guarded ways contribute names.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() => ruleConnections.SelectMany(c => c.Rules.GetUsedVariableNames());

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new DecisionStepInstance(this));
    }

    /// <summary>Goes on in its own lane and starts a parallel track for each way into another lane.</summary>
    [Serializable]
    public class SplitStep : WorkflowStep
    {
        private readonly List<Connection> spawnConnections = new List<Connection>();

        public SplitStep(Workflow workflow) : base(workflow, Enumerable.Empty<DataNode>())
        {
        }

        /// <summary>
        /// Set directly rather than through a connect method; null means the split has only spawned
        /// tracks.
        /// </summary>
        public Connection ContinuationConnectionOrNull { get; set; }

        public IEnumerable<Connection> SpawnConnections => spawnConnections;

        public override bool IsReversible => false;

        /// <summary>
        /// Spawned tracks come first and the continuation comes last.
        /// </summary>
        public override IEnumerable<Connection> AllConnections =>
            spawnConnections.Concat(ContinuationConnectionOrNull == null ? Enumerable.Empty<Connection>() : new[] { ContinuationConnectionOrNull });

        public void ConnectSpawn(WorkflowStep target) => spawnConnections.Add(new Connection(target));

        public override void Disconnect(Connection connection)
        {
            // Clearing the continuation leaves the spawns; any other connection must be a spawn or
            // the call fails.
            if (connection == ContinuationConnectionOrNull)
            {
                ContinuationConnectionOrNull = null;
            }
            else if (!spawnConnections.Remove(connection))
            {
                throw new ElbeRix.Framework.ProgrammerSanityException("Non-existent connection");
            }
        }

        public override IEnumerable<string> GetNamesOfUsedVariables() => Enumerable.Empty<string>();

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new SplitStepInstance(this));
    }

    /// <summary>A way out of a user step: its button text, the condition that enables it and its flags.</summary>
    [Serializable]
    public class UserStepConnection : Connection
    {
        public UserStepConnection(WorkflowStep target, LocalizedTemplateString text, TemplateString condition, bool isDefault, bool isAlwaysEnabled) : base(target)
        {
            // A null text or condition becomes empty, so exits can always be rendered and
            // evaluated.
            Text = text ?? LocalizedTemplateString.Empty;
            Condition = condition ?? TemplateString.Empty;
            IsDefault = isDefault;
            IsAlwaysEnabled = isAlwaysEnabled;
        }

        public LocalizedTemplateString Text { get; }

        public TemplateString Condition { get; }

        public bool IsDefault { get; }

        public bool IsAlwaysEnabled { get; }
    }

    /// <summary>A souvenir detail: a title and a value.</summary>
    [Serializable]
    public class UserStepSouvenirBlurbTemplate
    {
        public UserStepSouvenirBlurbTemplate(LocalizedTemplateString title, LocalizedTemplateString value)
        {
            Title = title ?? LocalizedTemplateString.Empty;
            Value = value ?? LocalizedTemplateString.Empty;
        }

        public LocalizedTemplateString Title { get; }

        public LocalizedTemplateString Value { get; }
    }

    /// <summary>What the user keeps of a passed user step (shown in the history).</summary>
    [Serializable]
    public class UserStepSouvenirTemplate
    {
        public UserStepSouvenirTemplate(LocalizedTemplateString text, IEnumerable<UserStepSouvenirBlurbTemplate> details)
        {
            Text = text ?? LocalizedTemplateString.Empty;
            Details = (details ?? Enumerable.Empty<UserStepSouvenirBlurbTemplate>()).ToList();
        }

        public LocalizedTemplateString Text { get; }

        public IReadOnlyList<UserStepSouvenirBlurbTemplate> Details { get; }
    }

    /// <summary>A step a user works on: the items shown and entered, and the ways out.</summary>
    [Serializable]
    public class UserStep : WorkflowStep
    {
        /// <summary>
        /// This list serves both Exits and AllConnections.
        /// </summary>
        private readonly List<UserStepConnection> connections = new List<UserStepConnection>();

        public UserStep(Workflow workflow, IEnumerable<DataNode> dataNodes, bool allowReloading, bool allowAutoForward, double autoForwardDelay, TemplateString autoForwardCondition,
            bool preventUserBack, UserStepSouvenirTemplate souvenirTemplate, params InteractionItemTemplate[] items) : base(workflow, dataNodes)
        {
            AllowReloading = allowReloading;
            AllowAutoForward = allowAutoForward;
            // The delay is truncated to whole milliseconds, so 1500.9 becomes 1500.
            AutoForwardDelay = (int)autoForwardDelay;
            AutoForwardCondition = autoForwardCondition ?? TemplateString.Empty;
            PreventUserBack = preventUserBack;
            SouvenirTemplate = souvenirTemplate;
            // A null items array becomes an empty list.
            Items = (items ?? new InteractionItemTemplate[0]).ToList();
        }

        public IReadOnlyList<InteractionItemTemplate> Items { get; }

        public bool AllowReloading { get; }

        public bool AllowAutoForward { get; }

        /// <summary>Milliseconds before an auto-forward.</summary>
        public int AutoForwardDelay { get; }

        public TemplateString AutoForwardCondition { get; }

        public bool PreventUserBack { get; }

        public UserStepSouvenirTemplate SouvenirTemplate { get; }

        public IEnumerable<UserStepConnection> Exits => connections;

        public override IEnumerable<Connection> AllConnections => connections;

        /// <summary>
        /// Exits are appended in call order, and nothing stops the same target from being added
        /// twice.
        /// </summary>
        public void Connect(WorkflowStep target, LocalizedTemplateString text, TemplateString condition, bool isDefault, bool isAlwaysEnabled) =>
            connections.Add(new UserStepConnection(target, text, condition, isDefault, isAlwaysEnabled));

        public override void Disconnect(Connection connection)
        {
            // A connection that is not a UserStepConnection fails the cast and is reported as
            // non-existent.
            if (!connections.Remove(connection as UserStepConnection))
            {
                throw new ElbeRix.Framework.ProgrammerSanityException("Non-existent connection");
            }
        }

        /// <summary>
        /// Combines the items, each exit condition and the auto-forward condition; unlike the
        /// checkpoint step, repeated names are not removed.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() =>
            Items.SelectMany(i => i.GetNamesOfUsedVariables()).Concat(connections.SelectMany(c => c.Condition.GetUsedVariableNames())).Concat(AutoForwardCondition.GetUsedVariableNames());

        /// <summary>
        /// The instance is fully initialized with the current variables and context before it is
        /// returned to the caller.
        /// </summary>
        protected override async Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            var instance = CreateUserStepInstance();
            await instance.Initialize(trinkets, runtimeContext).ConfigureAwait(false);
            return instance;
        }

        /// <summary>
        /// Subclasses override this to supply their own instance type, while the initialization
        /// above stays shared.
        /// </summary>
        protected virtual UserStepInstance CreateUserStepInstance() => new UserStepInstance(this);
    }

    /// <summary>A user step pinned to the top of the client, with its icon and colour.</summary>
    [Serializable]
    public class PinnedStep : UserStep
    {
        public PinnedStep(Workflow workflow, InteractionItemTemplate[] items, string iconName, int backgroundColorIndex, IEnumerable<DataNode> dataNodes)
            : base(workflow, dataNodes, false, false, 0, TemplateString.Empty, false, null, items)
        {
            IconName = iconName;
            BackgroundColorIndex = backgroundColorIndex;
        }

        public string IconName { get; }

        public int BackgroundColorIndex { get; }

        /// <summary>
        /// Makes UserStep.CreateInstance create and initialize a pinned instance.
        /// </summary>
        protected override UserStepInstance CreateUserStepInstance() => new PinnedStepInstance(this);
    }
}
