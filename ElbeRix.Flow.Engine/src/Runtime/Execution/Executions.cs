using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>A run on the server with no user: from its start (or a handover) to its end, its next handover or a failure.</summary>
    public class MachineWorkflowExecution : WorkflowExecution
    {
        private readonly IExecutionNeighborhood neighborhood;

        private MachineWorkflowExecution(IExecutionContext context, ExecutionState state, IExecutionNeighborhood neighborhood, Guid executionIdentity, Guid? processIdentity,
            Guid? groupKey, ParallelExecutionStack stack)
            : base(context, state, executionIdentity, processIdentity, groupKey, stack, null)
        {
            this.neighborhood = neighborhood ?? new NoNeighborHood();
        }

        /// <summary>The result of a run: the record of the return variables and the values of the public properties.</summary>
        public class RunResult
        {
            public RunResult(RecordTrinket recordTrinket, IEnumerable<KeyValuePair<string, string>> publicProperties)
            {
                RecordTrinket = recordTrinket;
                PublicProperties = publicProperties.ToList();
            }

            public RecordTrinket RecordTrinket { get; }

            public List<KeyValuePair<string, string>> PublicProperties { get; }
        }

        /// <summary>A run of <paramref name="workflow"/> from its (first) entry point with the start values <paramref name="trinkets"/>.</summary>
        public static async Task<MachineWorkflowExecution> Create(Workflow workflow, IExecutionContext context, IExecutionNeighborhood neighborhood, ITrinketSpace trinkets)
        {
            var entry = workflow.EntryPoints.FirstOrDefault() ?? throw new ProgrammerSanityException("The workflow has no entry point");
            var values = trinkets == null ? new TrinketDictionary() : await TrinketDictionary.Create(trinkets).ConfigureAwait(false);
            return new MachineWorkflowExecution(context, new ExecutionState(workflow, entry, values), neighborhood, context.ExecutionIdentity,
                context.ProcessIdentity ?? (neighborhood as SpawnedExecutionForwarder)?.ProcessIdentity, null, null);
        }

        internal static MachineWorkflowExecution Continue(IExecutionContext context, ExecutionState state, IExecutionNeighborhood neighborhood, Guid executionIdentity, Guid? processIdentity,
            Guid? groupKey, ParallelExecutionStack stack) =>
            new MachineWorkflowExecution(context, state, neighborhood, executionIdentity, processIdentity, groupKey, stack);

        /// <summary>Runs to the end; a user step or a failing step ends the run with a <see cref="MachineWorkflowFailureException"/>.</summary>
        public async Task<RunResult> RunAsync(TimeMeasurement measurement, CancellationToken cancellationToken, IWalkLogger walkLogger)
        {
            var end = await Walk(neighborhood, null, null, walkLogger, cancellationToken).ConfigureAwait(false);
            if (end.WaitingUserStep != null)
            {
                throw new MachineWorkflowFailureException(new WorkflowFailure("A user step cannot run without a user", end.WaitingUserStep.Step.DesignerLabel));
            }
            if (end.Held)
            {
                throw new MachineWorkflowFailureException(new WorkflowFailure("A join cannot wait in a run without a user", State.LastStep()?.DesignerLabel));
            }
            var publicProperties = await Workflow.ResolvePublicProperties(State.Trinkets).ConfigureAwait(false);
            var shown = new List<KeyValuePair<string, string>>();
            foreach (var name in publicProperties.Names)
            {
                shown.Add(new KeyValuePair<string, string>(name, (await publicProperties.Read(name).ConfigureAwait(false))?.ToString()));
            }
            return new RunResult(end.Result, shown);
        }
    }

    /// <summary>What a user step move ends with: done, waiting, or a failure to show.</summary>
    public class MoveResult
    {
        private MoveResult(WorkflowFailure failure)
        {
            Failure = failure;
        }

        public static readonly MoveResult Success = new MoveResult(null);

        public static MoveResult Failed(WorkflowFailure failure) => new MoveResult(failure);

        public bool IsFailure => Failure != null;

        public WorkflowFailure Failure { get; }
    }

    /// <summary>Follows an execution that a user works on.</summary>
    public interface IUserWorkflowExecutionListener
    {
        void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances);

        void OnEnteredStep(WorkflowStepInstance stepInstance, ITrinketSpace trinketSpace);

        void OnExitedStep(WorkflowStepInstance stepInstance);

        Task OnFinished(RecordTrinket resultOrNull, LinkedWorkflowTransition nextWorkflowOrNull, HandoverStepInstance handoverIdentity);

        Task OnSpawned(DeliverableWorkflowExecution execution, bool alreadyStarted);
    }

    /// <summary>
    /// An execution a user works on (in a client or the Studio's debugger): each move runs the machine steps up to the
    /// next user step, join, handover or end; the user's input at a user step is taken by the next move.
    /// </summary>
    public class UserWorkflowExecution : WorkflowExecution
    {
        private UserWorkflowExecution(IExecutionContext context, ExecutionState state, Guid executionIdentity, Guid? processIdentity, Guid? groupKey, ParallelExecutionStack stack,
            IEnumerable<Guid> parallelExecutions)
            : base(context, state, executionIdentity, processIdentity, groupKey, stack, parallelExecutions)
        {
        }

        public static Task<UserWorkflowExecution> Create(UserEntryPoint entryPoint, ICanCreateExecutionContexts contextCreator, Guid executionIdentity, IWorkflowSupplier workflowSupplier) =>
            Create(entryPoint, contextCreator, executionIdentity, workflowSupplier, null, new TrinketDictionary());

        public static Task<UserWorkflowExecution> Create(UserEntryPoint entryPoint, ICanCreateExecutionContexts contextCreator, Guid executionIdentity, IWorkflowSupplier workflowSupplier, Guid applicationPackageId) =>
            Create(entryPoint, contextCreator, executionIdentity, workflowSupplier, applicationPackageId, new TrinketDictionary());

        /// <summary>A new execution at <paramref name="entryPoint"/> with start values <paramref name="trinkets"/>.</summary>
        public static async Task<UserWorkflowExecution> Create(UserEntryPoint entryPoint, ICanCreateExecutionContexts contextCreator, Guid executionIdentity, IWorkflowSupplier workflowSupplier,
            Guid? applicationPackageId, ITrinketSpace trinkets)
        {
            var workflow = entryPoint.Workflow;
            var context = applicationPackageId.HasValue
                ? await contextCreator.CreateExecutionContext(workflow.Version, executionIdentity, null, workflowSupplier, applicationPackageId.Value, workflow.PreventUserGoBack, workflow.PreventUserToPause).ConfigureAwait(false)
                : await contextCreator.CreateExecutionContext(workflow.Version, executionIdentity, null, workflowSupplier, workflow.PreventUserGoBack, workflow.PreventUserToPause).ConfigureAwait(false);
            var values = await TrinketDictionary.Create(trinkets ?? new TrinketDictionary()).ConfigureAwait(false);
            return new UserWorkflowExecution(context, new ExecutionState(workflow, entryPoint, values), executionIdentity, null, null, null, null);
        }

        /// <summary>Picks up a delivered execution: it goes on after its handover.</summary>
        public static async Task<UserWorkflowExecution> Create(DeliverableWorkflowExecution deliverable, ICanCreateExecutionContexts contextCreator, IWorkflowSupplier workflowSupplier)
        {
            var workflow = deliverable.Workflow;
            var context = await contextCreator.CreateExecutionContext(workflow.Version, deliverable.ExecutionIdentity, ((IExecution)deliverable).ProcessIdentity, workflowSupplier,
                workflow.PreventUserGoBack, workflow.PreventUserToPause).ConfigureAwait(false);
            return new UserWorkflowExecution(context, deliverable.CreateContinuationState(), deliverable.ExecutionIdentity, ((IExecution)deliverable).ProcessIdentity, deliverable.ExecutionGroupKey,
                deliverable.ParallelExecutionStack, deliverable.ParallelExecutions);
        }

        /// <summary>
        /// Goes on from where the execution stands (a user step takes the input given to it) up to the next stop.
        /// A step that fails ends the move with its failure; the execution stays at the step before.
        /// </summary>
        public async Task<MoveResult> MoveForward(IUserWorkflowExecutionListener listener, IWalkLogger walkLogger)
        {
            var spawned = new ListenerNeighborhood(listener);
            try
            {
                var end = await Walk(spawned, (i, t) => listener?.OnEnteredStep(i, t), i => listener?.OnExitedStep(i), walkLogger, CancellationToken.None).ConfigureAwait(false);
                if (end.Finished && listener != null)
                {
                    await listener.OnFinished(end.Result, end.LinkedTransition, end.Handover).ConfigureAwait(false);
                }
                return MoveResult.Success;
            }
            catch (WorkflowFailureException ex)
            {
                return MoveResult.Failed(ex.Failure);
            }
        }

        /// <summary>Hands the tracks this execution starts to the listener as deliverable executions.</summary>
        private sealed class ListenerNeighborhood : IExecutionNeighborhood
        {
            private readonly IUserWorkflowExecutionListener listener;

            public ListenerNeighborhood(IUserWorkflowExecutionListener listener)
            {
                this.listener = listener;
            }

            public async Task Spawn(SpawnedExecution execution)
            {
                if (listener != null)
                {
                    await listener.OnSpawned(execution.ToDeliverable(execution.ParallelExecutionStack, await execution.Workflow.ResolvePublicProperties(execution.Trinkets).ConfigureAwait(false)), false).ConfigureAwait(false);
                }
            }
        }
    }

    /// <summary>A track an execution handed over or started: where it stands (at its handover) and its values.</summary>
    [Serializable]
    public class SpawnedExecution : IExecution
    {
        private SpawnedExecution(Workflow workflow, HandoverStepInstance handover, TrinketDictionary trinkets, Guid executionIdentity, Guid? processIdentity, Guid? groupKey,
            ParallelExecutionStack stack, IEnumerable<Guid> parallelExecutions, DateTime startTime)
        {
            Workflow = workflow;
            HandoverStepInstance = handover;
            TrinketValues = trinkets;
            ExecutionIdentity = executionIdentity;
            ProcessIdentity = processIdentity;
            ExecutionGroupKey = groupKey;
            ParallelExecutionStack = stack ?? new ParallelExecutionStack();
            ParallelExecutions = parallelExecutions.ToList();
            StartTime = startTime;
        }

        internal static async Task<SpawnedExecution> Create(WorkflowExecution from, HandoverStepInstance handover, Guid executionIdentity, Guid? groupKey, ParallelExecutionStack stack,
            IEnumerable<Guid> parallelExecutions)
        {
            var spawned = new SpawnedExecution(from.Workflow, handover, from.State.ScopedTrinkets.Snapshot(), executionIdentity, from.ProcessIdentity, groupKey, stack, parallelExecutions, from.State.StartTime);
            var step = handover.HandoverStep;
            var context = from.ExecutionContext;
            var languages = (from.Workflow.Languages ?? new List<string>()).DefaultIfEmpty(context.LanguageCode ?? string.Empty).ToList();
            spawned.Roles = step.Roles.ToList();
            if (step.RoleOverrideExpression != null && !step.RoleOverrideExpression.IsEmpty)
            {
                var roles = await step.RoleOverrideExpression.ResolveToString(spawned.TrinketValues, false).ConfigureAwait(false);
                spawned.Roles = roles.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).Where(r => r.Length > 0).ToList();
            }
            if (step.UserOverrideExpression != null && !step.UserOverrideExpression.IsEmpty)
            {
                var user = (await step.UserOverrideExpression.ResolveToString(spawned.TrinketValues, false).ConfigureAwait(false)).Trim();
                spawned.PeggedUser = user.Length == 0 ? null : user;
            }
            spawned.TaskNames = await Resolve(step.TaskName, languages, spawned.TrinketValues).ConfigureAwait(false);
            spawned.PushNotificationTexts = await Resolve(step.GroupPushNotification, languages, spawned.TrinketValues).ConfigureAwait(false);
            spawned.Title = languages.ToDictionary(l => l, l => from.Workflow.WorkflowName);
            return spawned;
        }

        private static async Task<Dictionary<string, string>> Resolve(LocalizedTemplateString text, IEnumerable<string> languages, ITrinketSpace trinkets)
        {
            var result = new Dictionary<string, string>();
            foreach (var language in languages.Distinct())
            {
                result[language] = text == null ? string.Empty : await text.Get(language).ResolveToString(trinkets, false).ConfigureAwait(false);
            }
            return result;
        }

        public Workflow Workflow { get; }

        public HandoverStepInstance HandoverStepInstance { get; }

        internal TrinketDictionary TrinketValues { get; }

        public ITrinketSpace Trinkets => TrinketValues;

        public Guid ExecutionIdentity { get; }

        public Guid? ProcessIdentity { get; }

        public Guid? ExecutionGroupKey { get; }

        public ParallelExecutionStack ParallelExecutionStack { get; }

        public List<Guid> ParallelExecutions { get; }

        public DateTime StartTime { get; }

        public List<string> Roles { get; private set; } = new List<string>();

        public string PeggedUser { get; private set; }

        /// <summary>The workflow name by language code.</summary>
        public Dictionary<string, string> Title { get; private set; } = new Dictionary<string, string>();

        public Dictionary<string, string> TaskNames { get; private set; } = new Dictionary<string, string>();

        public Dictionary<string, string> PushNotificationTexts { get; private set; } = new Dictionary<string, string>();

        /// <summary>The execution as it is delivered to the next hands, with the values of the workflow's public properties.</summary>
        public DeliverableWorkflowExecution ToDeliverable(ParallelExecutionStack parallelExecutionStack, ITrinketSpace publicProperties) =>
            new DeliverableWorkflowExecution(this, parallelExecutionStack ?? ParallelExecutionStack, publicProperties);
    }

    /// <summary>
    /// An execution on its way from one hand to the next (packed and stored by the server until it is picked up):
    /// the workflow, the handover it stopped at, its values and the task it stands for.
    /// </summary>
    [Serializable]
    public class DeliverableWorkflowExecution : IExecution
    {
        private readonly SpawnedExecution spawned;
        private readonly TrinketDictionary publicProperties;

        [NonSerialized]
        private IWorkflowSupplier workflowSupplier;

        internal DeliverableWorkflowExecution(SpawnedExecution spawned, ParallelExecutionStack parallelExecutionStack, ITrinketSpace publicProperties)
        {
            this.spawned = spawned;
            ParallelExecutionStack = parallelExecutionStack;
            this.publicProperties = publicProperties as TrinketDictionary ?? (publicProperties == null ? new TrinketDictionary() : TrinketDictionary.Create(publicProperties).AsTask().GetAwaiter().GetResult());
            HandoverIdentity = Guid.NewGuid();
        }

        public Guid HandoverIdentity { get; }

        public Guid ExecutionIdentity => spawned.ExecutionIdentity;

        /// <summary>The process the handed-over task belongs to (a handover always starts or continues one).</summary>
        public Guid ProcessIdentity => spawned.ProcessIdentity ?? Guid.Empty;

        Guid? IExecution.ProcessIdentity => spawned.ProcessIdentity;

        public Guid? ExecutionGroupKey => spawned.ExecutionGroupKey;

        public List<Guid> ParallelExecutions => spawned.ParallelExecutions;

        public ParallelExecutionStack ParallelExecutionStack { get; }

        public Workflow Workflow => spawned.Workflow;

        public Guid WorkflowIdentity => Workflow.MainIdentity != Guid.Empty ? Workflow.MainIdentity : Workflow.Identity;

        public Guid WorkflowVersion => Workflow.Version;

        public HandoverStepInstance HandoverStepInstance => spawned.HandoverStepInstance;

        public ITrinketSpace Trinkets => spawned.Trinkets;

        public ITrinketSpace PublicProperties => publicProperties;

        public IEnumerable<string> Roles => spawned.Roles;

        /// <summary>The user the task is meant for (from the handover's user expression), or null for anyone in the roles.</summary>
        public string PeggedUser => spawned.PeggedUser;

        /// <summary>The workflow name by language code.</summary>
        public Dictionary<string, string> Title => spawned.Title;

        public DateTime FindStartTime() => spawned.StartTime;

        /// <summary>The task name of the handover by language code.</summary>
        public Task<Dictionary<string, string>> GetMultilanguageTaskName() => Task.FromResult(spawned.TaskNames);

        /// <summary>The group push notification text of the handover by language code.</summary>
        public Task<Dictionary<string, string>> GetMultilanguagePushNotificationText() => Task.FromResult(spawned.PushNotificationTexts);

        internal ExecutionState CreateContinuationState() =>
            new ExecutionState(Workflow, HandoverStepInstance.Step.Next, spawned.TrinketValues.Names.Aggregate(new TrinketDictionary(), (d, n) => { d[n] = spawned.TrinketValues[n]; return d; }));

        /// <summary>Runs the machine steps that follow the handover (a handover to the server).</summary>
        public async Task<MachineWorkflowExecution> ContinueMachineExecution(ICanCreateExecutionContexts contextCreator, IWorkflowSupplier supplier, IExecutionNeighborhood neighborhood)
        {
            workflowSupplier = supplier;
            var context = await contextCreator.CreateExecutionContext(WorkflowVersion, ExecutionIdentity, spawned.ProcessIdentity, supplier, false, false).ConfigureAwait(false);
            return MachineWorkflowExecution.Continue(context, CreateContinuationState(), neighborhood, ExecutionIdentity, spawned.ProcessIdentity, ExecutionGroupKey, ParallelExecutionStack);
        }
    }
}
