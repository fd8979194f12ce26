/*
 * Drives a workflow run step by step and reports how each walk stopped. Walk loops over the
 * execution state: when the last step is not pending it instantiates State.NextStep and enters it.
 * It stops at a user step without a chosen exit or at a join whose group is incomplete; otherwise
 * it executes the step, records the step that follows and handles the step's kind. End steps go
 * through Finish, and handovers and split targets go to an IExecutionNeighborhood as
 * SpawnedExecutions; Split sets the group key, parallel stack and track list, and TryJoin undoes
 * them. NoNeighborHood rejects every spawn, while SpawnedExecutionForwarder only buffers them in
 * call order for the host.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>An execution that can be delivered to others.</summary>
    public interface IExecution
    {
        Guid ExecutionIdentity { get; }

        Guid? ProcessIdentity { get; }

        Guid? ExecutionGroupKey { get; }

        Workflow Workflow { get; }

        ITrinketSpace Trinkets { get; }
    }

    /// <summary>Receives the tracks an execution starts or hands over (parallel tracks, handovers).</summary>
    public interface IExecutionNeighborhood
    {
        /// <summary>
        /// Walk awaits this once per handover and once per split target before it goes on, so an
        /// implementation that throws ends the walk at that step.
        /// </summary>
        Task Spawn(SpawnedExecution execution);
    }

    /// <summary>A neighbourhood for runs that start no other tracks: a handover or a parallel track is a failure.</summary>
    public class NoNeighborHood : IExecutionNeighborhood
    {
        /// <summary>
        /// Fails instead of spawning; the failure carries the handover step's designer label, or
        /// null when the spawned execution has no handover instance.
        /// </summary>
        public Task Spawn(SpawnedExecution execution) =>
            throw new WorkflowFailureException(new WorkflowFailure("The workflow hands over or splits, which this run cannot do", execution.HandoverStepInstance?.Step.DesignerLabel));
    }

    /// <summary>Collects the tracks a machine run starts or hands over, for the host to deliver afterwards.</summary>
    public class SpawnedExecutionForwarder : IExecutionNeighborhood
    {
        /// <summary>
        /// Spawned executions in the order Spawn received them; nothing here removes them, so the
        /// list grows over the forwarder's whole lifetime.
        /// </summary>
        private readonly List<SpawnedExecution> spawned = new List<SpawnedExecution>();

        public SpawnedExecutionForwarder(Guid executionIdentity, IParallelTrackDispatcher dispatcher, Guid? processIdentity, Guid? executionGroupKey = null)
        {
            ExecutionIdentity = executionIdentity;
            Dispatcher = dispatcher;
            ProcessIdentity = processIdentity;
            ExecutionGroupKey = executionGroupKey;
        }

        public Guid ExecutionIdentity { get; }

        public IParallelTrackDispatcher Dispatcher { get; }

        public Guid? ProcessIdentity { get; }

        public Guid? ExecutionGroupKey { get; }

        public IEnumerable<SpawnedExecution> SpawnedExecutions => spawned;

        public bool HasSpawnedExecutions() => spawned.Count > 0;

        /// <summary>
        /// Completes at once: the forwarder only records, and delivery is left to whoever reads
        /// SpawnedExecutions.
        /// </summary>
        public Task Spawn(SpawnedExecution execution)
        {
            spawned.Add(execution);
            return Task.CompletedTask;
        }
    }

    /// <summary>How a walk ended.</summary>
    internal sealed class WalkEnd
    {
        /// <summary>
        /// Set when the walk stopped at a user step that has ways out but no chosen exit; the step
        /// has not been executed.
        /// </summary>
        public UserStepInstance WaitingUserStep;
        /// <summary>
        /// Set when a join found its group incomplete; State.Hold is then non-null.
        /// </summary>
        public bool Held;
        /// <summary>
        /// True after an end step, after a handover, and when the path ran out of steps;
        /// State.IsFinished is set in each case.
        /// </summary>
        public bool Finished;
        /// <summary>
        /// The end step's return record, RecordTrinket.Empty when the path ran out of steps, and
        /// left null after a handover.
        /// </summary>
        public RecordTrinket Result;
        /// <summary>
        /// Only set by an end step that links on to another workflow.
        /// </summary>
        public LinkedWorkflowTransition LinkedTransition;
        public HandoverStepInstance Handover;
    }

    /// <summary>
    /// The walk all executions share: enter the next step (its data nodes first), run it, follow its way on;
    /// stop at a user step without input, at a join that must wait, at a handover and at the end.
    /// </summary>
    [Serializable]
    public abstract class WorkflowExecution : IExecution
    {
        /// <summary>
        /// Not serialized, so it is null after deserialization until AttachContext sets it again;
        /// Walk hands it to every step it instantiates and runs.
        /// </summary>
        [NonSerialized]
        private IExecutionContext executionContext;

        /// <summary>
        /// A null stack becomes an empty one, and a null track list makes this execution the only
        /// track; the given identities are copied into a new list.
        /// </summary>
        protected WorkflowExecution(IExecutionContext context, ExecutionState state, Guid executionIdentity, Guid? processIdentity, Guid? executionGroupKey,
            ParallelExecutionStack parallelExecutionStack, IEnumerable<Guid> parallelExecutions)
        {
            executionContext = context;
            State = state;
            Identity = executionIdentity;
            ProcessIdentity = processIdentity;
            ExecutionGroupKey = executionGroupKey;
            ParallelExecutionStack = parallelExecutionStack ?? new ParallelExecutionStack();
            AllParallellExecutions = new List<Guid>(parallelExecutions ?? new[] { executionIdentity });
        }

        public Guid Identity { get; }

        public Guid ExecutionIdentity => Identity;

        public Guid? ProcessIdentity { get; }

        /// <summary>
        /// Split sets this to the new group, and TryJoin sets it back to the enclosing group on the
        /// stack.
        /// </summary>
        public Guid? ExecutionGroupKey { get; private set; }

        /// <summary>
        /// Split and TryJoin store back the stack that Push and Pop return, keeping this property
        /// and ExecutionGroupKey in step.
        /// </summary>
        public ParallelExecutionStack ParallelExecutionStack { get; private set; }

        /// <summary>The parallel group this execution is in now, or null.</summary>
        public Guid? CurrentExecutionGroupKey => ExecutionGroupKey;

        /// <summary>The identities of the tracks of the current parallel group (this one included).</summary>
        public List<Guid> AllParallellExecutions { get; private set; }

        public ExecutionState State { get; }

        public Workflow Workflow => State.Workflow;

        public ITrinketSpace Trinkets => State.Trinkets;

        public IExecutionContext ExecutionContext => executionContext;

        /// <summary>Makes the contexts of the subworkflows this execution starts.</summary>
        public ICanCreateExecutionContexts ChildContextCreator => executionContext;

        /// <summary>
        /// Loops until something stops the walk, entering at most one new step and executing at
        /// most one per pass. entered is called after State.Enter and exited after State.Executed.
        /// Cancellation is checked at the top of every pass and also passed to the step; an
        /// OperationCanceledException escapes unwrapped, while any other failure from instantiating
        /// or running a step goes through Fail.
        /// </summary>
        internal async Task<WalkEnd> Walk(IExecutionNeighborhood neighborhood, Action<WorkflowStepInstance, ITrinketSpace> entered, Action<WorkflowStepInstance> exited,
            IWalkLogger walkLogger, CancellationToken cancellationToken)
        {
            var trinkets = State.ScopedTrinkets;
            // The common values are not serialized with the scopes, so they are attached again at
            // the start of every walk; a null context leaves them unset.
            trinkets.Common = executionContext?.CommonTrinkets;
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // When IsLastStepPending is true, the last entered instance is used as it is,
                // without being entered or reported again, so a step that an earlier walk stopped
                // at can be taken up again.
                var instance = State.LastStepInstance;
                if (!State.IsLastStepPending)
                {
                    var next = State.NextStep;
                    // No next step means the path ended without an end step: the run finishes with
                    // an empty result and no linked workflow.
                    if (next == null)
                    {
                        return await Finish(RecordTrinket.Empty, null).ConfigureAwait(false);
                    }
                    try
                    {
                        instance = await next.Instantiate(trinkets, executionContext).ConfigureAwait(false);
                    }
                    catch (Exception ex) when (!(ex is OperationCanceledException))
                    {
                        throw Fail(ex, next);
                    }
                    State.Enter(instance);
                    entered?.Invoke(instance, trinkets);
                }

                // Stopping before Execute matters here, because Execute throws for a user step
                // that still waits.
                if (instance is UserStepInstance userStep && !userStep.IsDone)
                {
                    return new WalkEnd { WaitingUserStep = userStep };
                }
                // A join runs only once TryJoin reports the group complete; otherwise the walk
                // ends held, without executing the join.
                if (instance is JoinStepInstance && !await TryJoin().ConfigureAwait(false))
                {
                    return new WalkEnd { Held = true };
                }

                // Times only the step's Execute call; the log entry pairs it with the moment the
                // instance was created.
                var watch = Stopwatch.StartNew();
                WorkflowStep following;
                try
                {
                    following = await instance.Execute(trinkets, executionContext, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex) when (!(ex is OperationCanceledException))
                {
                    throw Fail(ex, instance.Step);
                }
                walkLogger?.LogInfo(new WalkLogContext(instance.EnteredAt, watch.ElapsedMilliseconds, instance.Step.ToString()));
                // State takes the following step before the kind-specific handling below; end and
                // handover instances always return null here.
                State.Executed(following);
                exited?.Invoke(instance);

                // Only these three kinds change the walk; every other instance just loops on to
                // the following step. A split keeps walking its continuation after spawning, while
                // end and handover return.
                switch (instance)
                {
                    case EndStepInstance end:
                        return await Finish(end.Result, end.LinkedTransition).ConfigureAwait(false);
                    case HandoverStepInstance handover:
                        // The spawned execution gets this execution's own identity, group key,
                        // stack and track list, unlike the fresh identities a split hands out;
                        // this run is then marked finished.
                        await neighborhood.Spawn(await SpawnedExecution.Create(this, handover, Identity, ExecutionGroupKey, ParallelExecutionStack, AllParallellExecutions).ConfigureAwait(false)).ConfigureAwait(false);
                        State.IsFinished = true;
                        return new WalkEnd { Finished = true, Handover = handover };
                    case SplitStepInstance split:
                        await Split(split, neighborhood).ConfigureAwait(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Attaches the failing step to the exception. For a machine execution the result is always
        /// a MachineWorkflowFailureException: an existing one is reused, and any other failure is
        /// rebuilt as one from its failure and the original exception.
        /// </summary>
        private Exception Fail(Exception exception, WorkflowStep step)
        {
            var failure = WorkflowFailureException.From(exception, step);
            return this is MachineWorkflowExecution && !(failure is MachineWorkflowFailureException)
                ? new MachineWorkflowFailureException(failure.Failure, exception)
                : failure;
        }

        /// <summary>Starts a parallel group: each way into another lane becomes a track of its own (through its handover).</summary>
        private async Task Split(SplitStepInstance split, IExecutionNeighborhood neighborhood)
        {
            var groupKey = Guid.NewGuid();
            var targets = split.SpawnTargets.ToList();
            var identities = targets.Select(_ => Guid.NewGuid()).ToList();
            ExecutionGroupKey = groupKey;
            ParallelExecutionStack = ParallelExecutionStack.Push(groupKey);
            AllParallellExecutions = new[] { Identity }.Concat(identities).ToList();
            for (var i = 0; i < targets.Count; i++)
            {
                // A target that is not a handover throws, but only after the earlier targets have
                // been spawned.
                if (!(targets[i] is HandoverStep handoverStep))
                {
                    throw new ProgrammerSanityException("A parallel track must start with a handover");
                }
                // The handover is instantiated on the current values without being entered into
                // State; its instance serves only to build the spawned execution.
                var handover = (HandoverStepInstance)await handoverStep.Instantiate(State.ScopedTrinkets, executionContext).ConfigureAwait(false);
                await neighborhood.Spawn(await SpawnedExecution.Create(this, handover, identities[i], groupKey, ParallelExecutionStack, AllParallellExecutions).ConfigureAwait(false)).ConfigureAwait(false);
            }
        }

        /// <summary>Joins the other tracks of the group: true when this track may go on (the group is complete, or there is none).</summary>
        private async Task<bool> TryJoin()
        {
            var groupKey = ExecutionGroupKey ?? ParallelExecutionStack.Current;
            if (groupKey == null)
            {
                State.Hold = null;
                return true;
            }
            // A null process identity is passed to the dispatcher as Guid.Empty.
            var joined = await executionContext.ParallelTrackDispatcher.TryJoinTracksByGroupKey(groupKey.Value, Identity, ProcessIdentity ?? Guid.Empty).ConfigureAwait(false);
            // No value from the dispatcher means the group is not complete yet; the hold state is
            // created once and kept over repeated attempts.
            if (!joined.TryGetValue(out var others))
            {
                State.Hold = State.Hold ?? new HoldState();
                return false;
            }
            // Values from the other tracks are copied only for names this track lacks, so on a
            // clash this track's own value wins. For example, if this track holds x and another
            // holds x and y, only y is copied. The names are listed before any write.
            foreach (var name in others.Names.Where(n => !State.ScopedTrinkets.Contains(n)).ToList())
            {
                State.ScopedTrinkets.Write(name, await others.Read(name).ConfigureAwait(false));
            }
            State.Hold = null;
            // Leaves the group: its key is popped, the key falls back to the enclosing group (null
            // when there is none), and this track is alone in its list again.
            ParallelExecutionStack = ParallelExecutionStack.Pop();
            ExecutionGroupKey = ParallelExecutionStack.Current;
            AllParallellExecutions = new List<Guid> { Identity };
            return true;
        }

        /// <summary>Ends the run: reports the end to the event receiver and lets the treasure cleaner comb what is no longer needed.</summary>
        private async Task<WalkEnd> Finish(RecordTrinket result, LinkedWorkflowTransition linkedTransition)
        {
            // The state is marked finished before the event is reported and before anything is
            // cleaned.
            State.IsFinished = true;
            var context = executionContext;
            if (context.EventReceiver != null)
            {
                // Each result member is reported as its name and the string form of its value; a
                // member with a null value is reported with null.
                var variables = result.Select(p => new KeyValuePair<string, string>(p.Key, p.Value?.ToString())).ToList();
                await context.EventReceiver.RegisterEndWorkflow(Identity, Workflow.Identity, State.StartTime, context.UserIdentity?.Login, variables, ProcessIdentity).ConfigureAwait(false);
            }
            if (context.TreasureCleaner != null)
            {
                // Treasures reachable from the result are kept, and those found in the scoped
                // values but not in the result go to the cleaner. For example, if the scoped
                // values hold T1 and T2 and the result references only T2, only T1 is combed.
                var kept = new HashSet<Treasure>(await UsedTrinketsFinder.FindTreasures(result).ConfigureAwait(false));
                var all = await UsedTrinketsFinder.FindTreasures(State.ScopedTrinkets).ConfigureAwait(false);
                await context.TreasureCleaner.Comb(Identity, ProcessIdentity, all.Where(t => !kept.Contains(t)).ToList()).ConfigureAwait(false);
            }
            return new WalkEnd { Finished = true, Result = result, LinkedTransition = linkedTransition };
        }

        /// <summary>
        /// Needed after deserialization, because the context field is not serialized; Walk reads
        /// the context from here.
        /// </summary>
        internal void AttachContext(IExecutionContext context) => executionContext = context;
    }
}
