/*
 * Runs each kind of workflow step for one execution and builds the values that steps pass between
 * scopes and workflows. The execution instantiates a step, may stop before it (a user step without
 * a chosen exit, a join), and then calls Execute with the current values; Execute does the step's
 * work on them and returns the step that follows. Single-connection instances do their work in Run
 * and lead to Next; a decision picks the first rule that holds, a split returns its continuation,
 * and end and handover instances return null. ReturnValues and StepVariableMappings build the
 * records and dictionaries that push, pop and end steps pass on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    /// <summary>A step as one execution passes it.</summary>
    [Serializable]
    public abstract class WorkflowStepInstance
    {
        protected WorkflowStepInstance(WorkflowStep step)
        {
            Step = step;
        }

        public WorkflowStep Step { get; }

        /// <summary>
        /// Each instance gets a new identity, so entering the same step twice gives two distinct
        /// instances.
        /// </summary>
        public Guid Identity { get; } = Guid.NewGuid();

        /// <summary>
        /// Local time of construction; the execution logs it as the step's entry time.
        /// </summary>
        public DateTime EnteredAt { get; } = DateTime.Now;

        /// <summary>Runs the step on <paramref name="trinkets"/>; returns the step that follows, or null where the walk stops.</summary>
        public abstract Task<WorkflowStep> Execute(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken);

        public override string ToString() => Step.ToString();
    }

    [Serializable]
    public class EntryPointInstance : SingleConnectionStepInstance
    {
        public EntryPointInstance(WorkflowEntryPoint step) : base(step)
        {
        }

        /// <summary>Start parameters without a value get an empty one of their shape.</summary>
        protected override Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            if (Step is UserEntryPoint entry)
            {
                foreach (var parameter in entry.StartParameters.Where(p => !trinkets.Contains(p.Name)))
                {
                    trinkets.Write(parameter.Name, Trinket.MissingInSpace(parameter));
                }
            }
            return Task.CompletedTask;
        }
    }

    [Serializable]
    public class AssignmentStepInstance : SingleConnectionStepInstance
    {
        public AssignmentStepInstance(AssignmentStep step) : base(step)
        {
        }

        /// <summary>
        /// Assignments run in their listed order, and each one sees the values written before it; a
        /// dotted target updates one member of a record through WritePath.
        /// </summary>
        protected override async Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            foreach (var assignment in ((AssignmentStep)Step).Assignments)
            {
                var value = await assignment.Expression.ResolveToTrinket(trinkets).ConfigureAwait(false);
                await trinkets.WritePath(assignment.TargetVariable, value).ConfigureAwait(false);
            }
        }
    }

    [Serializable]
    public class ScriptStepInstance : SingleConnectionStepInstance
    {
        public ScriptStepInstance(ScriptStep step) : base(step)
        {
        }

        protected override async Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            var step = (ScriptStep)Step;
            var result = await step.CreateProgram().Execute(trinkets).ConfigureAwait(false);
            // A null result or the target name "_" leaves the values unchanged, so "_" discards
            // the script's value.
            if (result != null && step.TargetVariableName != "_")
            {
                await trinkets.WritePath(step.TargetVariableName, result).ConfigureAwait(false);
            }
        }
    }

    [Serializable]
    public class TableStepInstance : SingleConnectionStepInstance
    {
        public TableStepInstance(TableStep step) : base(step)
        {
        }

        protected override async Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            var step = (TableStep)Step;
            // Nothing is written when the target name is empty or there is no table.
            if (!string.IsNullOrEmpty(step.TargetVariableName) && step.Table != null)
            {
                await trinkets.WritePath(step.TargetVariableName, step.Table).ConfigureAwait(false);
            }
        }
    }

    [Serializable]
    public class AssertionStepInstance : SingleConnectionStepInstance
    {
        public AssertionStepInstance(AssertionStep step) : base(step)
        {
        }

        protected override async Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            var step = (AssertionStep)Step;
            // A rule set that does not hold stops the step with an assertion failure; its message
            // is resolved from the current values in the context's language.
            if (!await step.Rules.Evaluate(trinkets).ConfigureAwait(false))
            {
                var message = await step.ErrorMessage.ResolveToString(trinkets, context.LanguageCode).ConfigureAwait(false);
                throw new WorkflowFailureException(new WorkflowAssertionFailure(message, step.DesignerLabel));
            }
        }
    }

    [Serializable]
    public class MachineStepInstance : SingleConnectionStepInstance
    {
        public MachineStepInstance(MachineStep step) : base(step)
        {
        }

        /// <summary>Resolves the task's inputs, runs the task through the host's connector task executor and writes what it returns.</summary>
        protected override async Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            var step = (MachineStep)Step;
            var arguments = new TrinketDictionary();
            // Parameters are resolved from the current values, in order, before the executor is
            // looked up.
            foreach (var parameter in step.Parameters)
            {
                arguments[parameter.Name] = await parameter.Resolve(trinkets).ConfigureAwait(false);
            }
            // Without an executor the step throws before the task is called; Walk turns that into
            // a failure of this step.
            var executor = context.ConnectorTaskExecutor ?? throw new InvalidOperationException("No connector task executor to run '" + step.ConnectorName + "'");
            var results = await executor.ExecuteAsync(context, step.Workflow.Identity, step.Workflow.Version, step.ConnectorTaskIdentifier, step.ConnectorName, step.DesignerLabel,
                arguments, cancellationToken).ConfigureAwait(false);
            // A null result list writes nothing. Each returned value is written under its plain
            // name, not as a path, and is first made primary through the table factory when the
            // context has one.
            foreach (var result in results ?? Enumerable.Empty<NamedTrinket>())
            {
                trinkets.Write(result.Name, context.TableFactory != null ? await result.Trinket.EnsurePrimary(context.TableFactory).ConfigureAwait(false) : result.Trinket);
            }
        }
    }

    [Serializable]
    public class CheckpointStepInstance : SingleConnectionStepInstance
    {
        public CheckpointStepInstance(CheckpointStep step, string title, string text) : base(step)
        {
            Title = title;
            Text = text;
        }

        public string Title { get; }

        public string Text { get; }

        /// <summary>
        /// Without a checkpoint tracker the checkpoint passes without reporting.
        /// </summary>
        protected override Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken) =>
            context.CheckpointTracker?.ReportCheckpoint(Step.Workflow.Identity, Title, Text) ?? Task.CompletedTask;
    }

    [Serializable]
    public class LogPointStepInstance : SingleConnectionStepInstance
    {
        public LogPointStepInstance(LogPointStep step) : base(step)
        {
        }

        protected override async Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            var step = (LogPointStep)Step;
            var values = new List<KeyValuePair<string, string>>();
            // Only variables whose root is set are logged, each under its path text. The last
            // argument is true only for a step that has a lane whose mode is not online.
            foreach (var variable in step.Variables.Where(v => trinkets.Contains(v.RootName)))
            {
                values.Add(new KeyValuePair<string, string>(variable.ToString(), (await variable.ResolveTrinket(trinkets).ConfigureAwait(false))?.ToString()));
            }
            if (context.EventReceiver != null)
            {
                await context.EventReceiver.RegisterLogPoint(context.ExecutionIdentity, step.Workflow.Identity, step.Name, values, step.Lane != null && step.Lane.Mode != LaneMode.Online).ConfigureAwait(false);
            }
        }
    }

    /// <summary>An event step: a host that cannot wait for device events passes on.</summary>
    [Serializable]
    public class EventStepInstance : SingleConnectionStepInstance
    {
        public EventStepInstance(EventStep step) : base(step)
        {
        }
    }

    [Serializable]
    public class PickupStepInstance : SingleConnectionStepInstance
    {
        public PickupStepInstance(PickupStep step) : base(step)
        {
        }
    }

    /// <summary>Enters an included workflow: its start variables, mapped from the current ones, become a new scope.</summary>
    [Serializable]
    public class PushStepInstance : SingleConnectionStepInstance
    {
        public PushStepInstance(PushStep step) : base(step)
        {
        }

        public PushStep PushStep => (PushStep)Step;

        /// <summary>
        /// The start values are resolved against the including workflow's values before the new
        /// scope exists. In a scoped space they become the innermost scope; any other space gets
        /// them written into its existing values.
        /// </summary>
        protected override async Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            var scope = await StepVariableMappings.Resolve(PushStep.StartVariableMappings, trinkets).ConfigureAwait(false);
            if (trinkets is ScopedTrinketSpace scoped)
            {
                scoped.PushScope(scope);
            }
            else
            {
                foreach (var name in scope.Names)
                {
                    trinkets.Write(name, scope[name]);
                }
            }
        }
    }

    /// <summary>Leaves an included workflow: its return variables come back as a record of the including one.</summary>
    [Serializable]
    public class PopStepInstance : SingleConnectionStepInstance
    {
        public PopStepInstance(PopStep step) : base(step)
        {
        }

        protected override async Task Run(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            var step = (PopStep)Step;
            // Return values are read from the included workflow's scope before it is popped, and
            // the record is written afterwards, so it lands in the including scope. Example:
            // return names a and b with only a set give a record holding just a. A space at depth
            // one is not popped, and the record is written into that same scope.
            var result = await ReturnValues.Collect(step.ReturnVariableNames, trinkets).ConfigureAwait(false);
            if (trinkets is ScopedTrinketSpace scoped && scoped.Depth > 1)
            {
                scoped.PopScope();
            }
            if (!string.IsNullOrEmpty(step.OutputRecordName))
            {
                await trinkets.WritePath(step.OutputRecordName, result).ConfigureAwait(false);
            }
        }
    }

    /// <summary>Hands the work over: the walk stops here and the execution is delivered to the roles of the next lane.</summary>
    [Serializable]
    public class HandoverStepInstance : SingleConnectionStepInstance
    {
        public HandoverStepInstance(HandoverStep step) : base(step)
        {
        }

        public HandoverStep HandoverStep => (HandoverStep)Step;

        /// <summary>
        /// Returns no next step, and Run is never called; the execution then spawns the handover
        /// and ends its walk.
        /// </summary>
        public override Task<WorkflowStep> Execute(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken) =>
            Task.FromResult<WorkflowStep>(null);
    }

    /// <summary>Waits for the other parallel tracks of its group (the execution does the waiting).</summary>
    [Serializable]
    public class JoinStepInstance : SingleConnectionStepInstance
    {
        public JoinStepInstance(JoinStep step) : base(step)
        {
        }
    }

    [Serializable]
    public class DecisionStepInstance : WorkflowStepInstance
    {
        public DecisionStepInstance(DecisionStep step) : base(step)
        {
        }

        /// <summary>
        /// Rule connections are tried in order, and the first that holds wins. If none holds, the
        /// fallback is taken, and without a fallback the step fails.
        /// </summary>
        public override async Task<WorkflowStep> Execute(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            var step = (DecisionStep)Step;
            foreach (var connection in step.RuleConnections)
            {
                if (await connection.Rules.Evaluate(trinkets).ConfigureAwait(false))
                {
                    return connection.Target;
                }
            }
            return step.FallbackConnection?.Target ?? throw new WorkflowFailureException(new WorkflowFailure("No way out of the decision holds", step.DesignerLabel));
        }
    }

    /// <summary>Goes on with the continuation; the targets in other lanes are started as parallel tracks by the execution.</summary>
    [Serializable]
    public class SplitStepInstance : WorkflowStepInstance
    {
        public SplitStepInstance(SplitStep step) : base(step)
        {
        }

        public IEnumerable<WorkflowStep> SpawnTargets => ((SplitStep)Step).SpawnConnections.Select(c => c.Target);

        /// <summary>
        /// Only the continuation is returned here, null when there is none; the spawn targets are
        /// read by the execution through SpawnTargets.
        /// </summary>
        public override Task<WorkflowStep> Execute(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken) =>
            Task.FromResult(((SplitStep)Step).ContinuationConnectionOrNull?.Target);
    }

    /// <summary>The end of a workflow: the record of its return variables and, when it links on, the next workflow.</summary>
    [Serializable]
    public class EndStepInstance : WorkflowStepInstance
    {
        public EndStepInstance(EndStep step) : base(step)
        {
        }

        public EndStep EndStep => (EndStep)Step;

        public RecordTrinket Result { get; private set; }

        public LinkedWorkflowTransition LinkedTransition { get; private set; }

        /// <summary>
        /// Example: return names total and id with only total set give a record holding total. A
        /// linked workflow is set up only when the linked version is not Guid.Empty, with its start
        /// values mapped from the current values.
        /// </summary>
        public override async Task<WorkflowStep> Execute(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            Result = await ReturnValues.Collect(EndStep.ReturnVariableNames, trinkets).ConfigureAwait(false);
            if (EndStep.LinkedVersionIdentifier != Guid.Empty)
            {
                LinkedTransition = new LinkedWorkflowTransition(EndStep.LinkedWorkflowIdentifier, EndStep.LinkedVersionIdentifier,
                    await StepVariableMappings.Resolve(EndStep.LinkedStartVariableMappings, trinkets).ConfigureAwait(false));
            }
            return null;
        }
    }

    /// <summary>The workflow an ended workflow links to, with its start values.</summary>
    [Serializable]
    public class LinkedWorkflowTransition
    {
        public LinkedWorkflowTransition(Guid workflowIdentity, Guid workflowVersion, TrinketDictionary startTrinkets)
        {
            WorkflowIdentity = workflowIdentity;
            WorkflowVersion = workflowVersion;
            StartTrinkets = startTrinkets;
        }

        public Guid WorkflowIdentity { get; }

        public Guid WorkflowVersion { get; }

        public TrinketDictionary StartTrinkets { get; }
    }

    /// <summary>A way out of a user step as the user sees it.</summary>
    [Serializable]
    public class UserStepExit
    {
        public UserStepExit(UserStepConnection connection, string text, bool enabled)
        {
            Connection = connection;
            Text = text;
            Enabled = enabled;
        }

        public UserStepConnection Connection { get; }

        public string Text { get; }

        public bool Enabled { get; }

        public bool IsDefault => Connection.IsDefault;

        public override string ToString() => Text;
    }

    /// <summary>
    /// A user step waiting for its user: the items shown (with the values entered) and the ways out.
    /// The walk stops here until a way out is chosen; then the entered values are written and the walk goes on.
    /// </summary>
    [Serializable]
    public class UserStepInstance : WorkflowStepInstance
    {
        /// <summary>
        /// Both lists are empty until Initialize runs, so an instance that was never initialised
        /// has no ways out and counts as done.
        /// </summary>
        private List<InteractionItem> items = new List<InteractionItem>();
        private List<UserStepExit> exits = new List<UserStepExit>();

        public UserStepInstance(UserStep step) : base(step)
        {
        }

        public UserStep UserStep => (UserStep)Step;

        public IReadOnlyList<InteractionItem> Items => items;

        public IReadOnlyList<UserStepExit> Exits => exits;

        public UserStepExit SelectedExit { get; private set; }

        /// <summary>True when every item has an acceptable value.</summary>
        public bool IsOutputAcceptable => items.All(i => i.Hidden || i.IsOutputAcceptable);

        /// <summary>
        /// Replaces items and exits with new lists built from the step's templates, in template
        /// order. An exit is enabled when it is always enabled, when its condition is empty, or
        /// when its condition converts to true; the condition is evaluated only in the last case.
        /// </summary>
        internal async Task Initialize(ITrinketSpace trinkets, IExecutionContext context)
        {
            var made = new List<InteractionItem>();
            foreach (var template in UserStep.Items)
            {
                made.Add(await template.Instantiate(trinkets, context).ConfigureAwait(false));
            }
            items = made;
            var ways = new List<UserStepExit>();
            foreach (var connection in UserStep.Exits)
            {
                var enabled = connection.IsAlwaysEnabled || connection.Condition.IsEmpty
                    || (await connection.Condition.ResolveToTrinket(trinkets).ConfigureAwait(false)).ConvertToBooleanTrinket().Value;
                ways.Add(new UserStepExit(connection, await connection.Text.ResolveToString(trinkets, context.LanguageCode).ConfigureAwait(false), enabled));
            }
            exits = ways;
        }

        /// <summary>Chooses the way out; the next move forward takes it.</summary>
        public void SelectExit(UserStepExit exit)
        {
            // A null exit or one not in Exits is an argument error and a disabled exit an invalid
            // operation; neither changes SelectedExit, and a later valid call replaces an earlier
            // choice.
            if (exit == null || !exits.Contains(exit))
            {
                throw new ArgumentException("Not a way out of this step", nameof(exit));
            }
            if (!exit.Enabled)
            {
                throw new InvalidOperationException("The way out '" + exit.Text + "' is not enabled");
            }
            SelectedExit = exit;
        }

        /// <summary>True when the user chose a way out (or the step has none and may just go on).</summary>
        public bool IsDone => SelectedExit != null || exits.Count == 0;

        public override async Task<WorkflowStep> Execute(IMutableTrinketSpace trinkets, IExecutionContext context, CancellationToken cancellationToken)
        {
            if (!IsDone)
            {
                throw new InvalidOperationException("The user step waits for its user");
            }
            // The values of visible items are written in item order before leaving. With no exits,
            // SelectedExit stays null and the step returns null as its next step.
            foreach (var item in items.Where(i => !i.Hidden))
            {
                await item.WriteInput(trinkets).ConfigureAwait(false);
            }
            return SelectedExit?.Connection.Target;
        }
    }

    [Serializable]
    public class PinnedStepInstance : UserStepInstance
    {
        public PinnedStepInstance(PinnedStep step) : base(step)
        {
        }

        public PinnedStep PinnedStep => (PinnedStep)Step;
    }

    internal static class ReturnValues
    {
        /// <summary>A record of the named variables (a variable without a value is left out).</summary>
        public static async Task<RecordTrinket> Collect(IEnumerable<string> names, ITrinketSpace trinkets)
        {
            var members = new List<KeyValuePair<string, Trinket>>();
            // A name listed twice is collected once.
            foreach (var name in names.Distinct())
            {
                if (trinkets.TryRead(name, out var read))
                {
                    members.Add(new KeyValuePair<string, Trinket>(name, await read.ConfigureAwait(false)));
                }
            }
            return new RecordTrinket(members);
        }
    }

    internal static class StepVariableMappings
    {
        /// <summary>The values of the mapped variables: each mapping's template, or for records without a template, its member mappings.</summary>
        public static async Task<TrinketDictionary> Resolve(IEnumerable<VariableMapping> mappings, ITrinketSpace trinkets)
        {
            // A null mapping list gives an empty dictionary.
            var result = new TrinketDictionary();
            foreach (var mapping in mappings ?? Enumerable.Empty<VariableMapping>())
            {
                result[mapping.VariableName] = await ResolveOne(mapping, trinkets).ConfigureAwait(false);
            }
            return result;
        }

        private static async Task<Trinket> ResolveOne(VariableMapping mapping, ITrinketSpace trinkets)
        {
            // Example: a record mapping with no expression and the children street and city
            // becomes a record of those two, each resolved the same way. A mapping without an
            // expression that does not qualify becomes an empty string, and any expression is
            // parsed as a template and resolved against the current values.
            if (string.IsNullOrWhiteSpace(mapping.MappingExpression) && mapping.Childs != null && mapping.Childs.Count > 0 && mapping.VariableType == WorkflowVariable.VariableType.Record)
            {
                return new RecordTrinket(await Resolve(mapping.Childs, trinkets).ConfigureAwait(false));
            }
            return string.IsNullOrWhiteSpace(mapping.MappingExpression)
                ? StringTrinket.Empty
                : await TemplateString.Parse(mapping.MappingExpression).ResolveToTrinket(trinkets).ConfigureAwait(false);
        }
    }
}
