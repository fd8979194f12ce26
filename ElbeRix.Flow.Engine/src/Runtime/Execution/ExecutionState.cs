using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    /// <summary>An execution waiting at a join for the other tracks of its group.</summary>
    [Serializable]
    public class HoldState
    {
        /// <summary>Set by the host when this track is the last of its group and may try the join again.</summary>
        public bool CanContinue { get; set; }
    }

    /// <summary>Where an execution stands: its values, the steps it passed and the step it is at.</summary>
    [Serializable]
    public class ExecutionState
    {
        private readonly List<WorkflowStepInstance> history = new List<WorkflowStepInstance>();

        public ExecutionState(Workflow workflow, WorkflowStep nextStep, TrinketDictionary trinkets)
        {
            Workflow = workflow;
            NextStep = nextStep;
            ScopedTrinkets = new ScopedTrinketSpace(trinkets);
            StartTime = DateTime.Now;
        }

        public Workflow Workflow { get; }

        public DateTime StartTime { get; }

        public ScopedTrinketSpace ScopedTrinkets { get; }

        /// <summary>The current values (of the innermost scope).</summary>
        public ITrinketSpace Trinkets => ScopedTrinkets;

        /// <summary>The step to enter next, when the last one was run.</summary>
        public WorkflowStep NextStep { get; internal set; }

        /// <summary>The step instance entered last.</summary>
        public WorkflowStepInstance LastStepInstance { get; private set; }

        /// <summary>True while the last step instance is entered but not yet run (e.g. a user step waiting for input).</summary>
        public bool IsLastStepPending { get; private set; }

        public IReadOnlyList<WorkflowStepInstance> History => history;

        public HoldState Hold { get; internal set; }

        public bool IsFinished { get; internal set; }

        internal void Enter(WorkflowStepInstance instance)
        {
            LastStepInstance = instance;
            IsLastStepPending = true;
            history.Add(instance);
        }

        internal void Executed(WorkflowStep next)
        {
            IsLastStepPending = false;
            NextStep = next;
        }

        /// <summary>The values a step sees: a copy of the current values with the common values (user, device, ...) that are not overridden.</summary>
        public async Task<ITrinketSpace> CreateTrinketSpaceForStep(IExecutionContext context, WorkflowStep step)
        {
            var result = ScopedTrinkets.Snapshot();
            if (context?.CommonTrinkets != null)
            {
                foreach (var name in context.CommonTrinkets.Names.Where(n => !result.Contains(n)).ToList())
                {
                    result[name] = await context.CommonTrinkets.Read(name).ConfigureAwait(false);
                }
            }
            return result;
        }
    }
}

namespace ElbeRix.Flow.Engine.Runtime.State.Extensions
{
    public static class ExecutionStateExtensions
    {
        public static WorkflowStep LastStep(this ExecutionState state) => state.LastStepInstance?.Step;

        public static bool IsHold(this ExecutionState state) => state.Hold != null;

        public static HoldState AsHold(this ExecutionState state) => state.Hold ?? throw new InvalidOperationException("The execution is not held at a join");
    }
}

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>The stack of parallel groups (split ... join) an execution is in, innermost last.</summary>
    [Serializable]
    public class ParallelExecutionStack
    {
        private readonly List<Guid> groupKeys = new List<Guid>();

        public ParallelExecutionStack()
        {
        }

        public ParallelExecutionStack(IEnumerable<Guid> groupKeys)
        {
            this.groupKeys.AddRange(groupKeys ?? Enumerable.Empty<Guid>());
        }

        public IReadOnlyList<Guid> GroupKeys => groupKeys;

        public Guid? Current => groupKeys.Count == 0 ? null : groupKeys[groupKeys.Count - 1];

        public ParallelExecutionStack Push(Guid groupKey) => new ParallelExecutionStack(groupKeys.Concat(new[] { groupKey }));

        public ParallelExecutionStack Pop() => new ParallelExecutionStack(groupKeys.Take(Math.Max(0, groupKeys.Count - 1)));
    }

    /// <summary>A trinket space over the members of a record.</summary>
    [Serializable]
    public class RecordTrinketSpace : ITrinketSpace
    {
        private readonly RecordTrinket record;

        public RecordTrinketSpace(RecordTrinket record)
        {
            this.record = record ?? RecordTrinket.Empty;
        }

        public bool Contains(string name) => name != null && record.ContainsKey(name);

        public ValueTask<Trinket> Read(string name) =>
            record.TryGetValue(name, out var value) ? new ValueTask<Trinket>(value) : throw new KeyNotFoundException("No value for " + name);

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            var found = record.TryGetValue(name, out var value);
            task = found ? new ValueTask<Trinket>(value) : default;
            return found;
        }

        public IEnumerable<string> Names => record.Keys;
    }

    /// <summary>The values of several parallel tracks together: a name is read from the first track that has it.</summary>
    [Serializable]
    public class JoinedTrinketSpace : ITrinketSpace
    {
        private readonly List<ITrinketSpace> spaces;

        public JoinedTrinketSpace(IEnumerable<ITrinketSpace> spaces)
        {
            this.spaces = (spaces ?? Enumerable.Empty<ITrinketSpace>()).Where(s => s != null).ToList();
        }

        public bool Contains(string name) => spaces.Any(s => s.Contains(name));

        public ValueTask<Trinket> Read(string name) =>
            (spaces.FirstOrDefault(s => s.Contains(name)) ?? throw new KeyNotFoundException("No value for " + name)).Read(name);

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            foreach (var space in spaces)
            {
                if (space.TryRead(name, out task))
                {
                    return true;
                }
            }
            task = default;
            return false;
        }

        public IEnumerable<string> Names => spaces.SelectMany(s => s.Names).Distinct();
    }

    /// <summary>What a join hands to the track that goes on: the values of the other tracks of the group.</summary>
    [Serializable]
    public class JoinedWorkflowExecution
    {
        public JoinedWorkflowExecution(JoinedTrinketSpace trinkets)
        {
            Trinkets = trinkets;
        }

        public JoinedTrinketSpace Trinkets { get; }
    }
}
