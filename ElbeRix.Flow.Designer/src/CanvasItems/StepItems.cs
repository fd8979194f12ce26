/*
 * Defines the step kinds that can be placed on the workflow canvas. Each one ties a step
 * configuration type, given as the generic ImageItem argument (decision, split and join steps have
 * none), to its ItemType value and its icon name. Two kinds limit their arrows by a type test, so
 * arrows derived from SequenceArrow are refused as well: the start step accepts no incoming
 * sequence arrows and the terminate step allows no outgoing ones. The user step and the decision
 * step hold no exits or rules themselves; they read them from the tags of their outbound arrows
 * each time.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;

namespace ElbeRix.Flow.Designer.CanvasItems
{
    public class InitialStepItem : ImageItem<InitialStepConfiguration>
    {
        public override ItemType ItemType => ItemType.InitialStepItem;
        protected override string IconName => "start-step";
        public override bool CanStartWorkflow => true;
        /// <summary>The complex types of the last analysis, handed to the compiled workflow.</summary>
        public List<ComplexVariable> CachedGlobalTypeSpace { get; set; }
        /// <summary>
        /// IsAssignableFrom is true for SequenceArrow and every type derived from it, so no
        /// sequence arrow of any kind may end at the start step, while arrow types outside that
        /// hierarchy are still accepted.
        /// </summary>
        protected override bool AllowsIncoming(System.Type arrowType) => !typeof(SequenceArrow).IsAssignableFrom(arrowType);
    }

    /// <summary>
    /// A user step; the exits it offers come from the arrows drawn out of it, so adding, removing
    /// or retagging an outgoing arrow changes Exits without touching the step's configuration.
    /// </summary>
    public class UserTaskItem : ImageItem<UserInstructionCollection>
    {
        public override ItemType ItemType => ItemType.UserTaskItem;
        protected override string IconName => "user-step";
        /// <summary>
        /// Yields null instead of throwing while the step has no configuration.
        /// </summary>
        public string IconStringName => Configuration?.IconStringName;
        /// <summary>Background colour (theme index) of the step when it is pinned.</summary>
        public int BackgroundColorIndex { get; set; }
        /// <summary>The exits of the step: the configurations on its outgoing sequence arrows.</summary>
        public IEnumerable<UserStepExitConfiguration> Exits => OutboundConnections.Select(c => c.Arrow.Tag).OfType<UserStepExitConfiguration>().ToList();
    }

    /// <summary>
    /// Has no configuration of its own: its routing is kept as FlowRuleCollection tags on outgoing
    /// arrows, and OfType in Rules skips arrows whose tag is null or of another type.
    /// </summary>
    public class DecisionTaskItem : ImageItem
    {
        public override ItemType ItemType => ItemType.DecisionTaskItem;
        protected override string IconName => "decision-step";
        /// <summary>The rules on the routes that leave the decision.</summary>
        public IEnumerable<FlowRuleCollection> Rules => OutboundConnections.Select(c => c.Arrow.Tag).OfType<FlowRuleCollection>().ToList();
    }

    public class AssertTaskItem : ImageItem<AssertionConfiguration2>
    {
        public override ItemType ItemType => ItemType.AssertTaskItem;
        protected override string IconName => "assert-step";
    }

    public class AssignmentItem : ImageItem<AssignmentConfiguration>
    {
        public override ItemType ItemType => ItemType.AssignmentItem;
        protected override string IconName => "assignment-step";
    }

    public class TableItem : ImageItem<TableCreationConfiguration>
    {
        public override ItemType ItemType => ItemType.TableItem;
        protected override string IconName => "table-step";
    }

    public class EventItem : ImageItem<EventConfiguration>
    {
        public override ItemType ItemType => ItemType.EventItem;
        protected override string IconName => "event-step";
    }

    public class CheckpointItem : ImageItem<CheckpointConfiguration>
    {
        public override ItemType ItemType => ItemType.CheckpointItem;
        protected override string IconName => "checkpoint-step";
    }

    /// <summary>
    /// Carries no configuration; only its ItemType and icon set it apart.
    /// </summary>
    public class SplitTaskItem : ImageItem
    {
        public override ItemType ItemType => ItemType.SplitTaskItem;
        protected override string IconName => "split-step";
    }

    /// <summary>
    /// Like the split step, it carries no configuration.
    /// </summary>
    public class JoinTaskItem : ImageItem
    {
        public override ItemType ItemType => ItemType.JoinTaskItem;
        protected override string IconName => "join-step";
    }

    public class ScriptTaskItem : ImageItem<ScriptTaskConfiguration>
    {
        public override ItemType ItemType => ItemType.ScriptTaskItem;
        protected override string IconName => "script-step";
    }

    public class LogPointItem : ImageItem<LogPointConfiguration>
    {
        public override ItemType ItemType => ItemType.LogPointItem;
        protected override string IconName => "log-step";
    }

    public class TerminateTaskItem : ImageItem<TerminateConfiguration>
    {
        /// <summary>
        /// Reports ItemType.EndItem rather than a value named after the class, so code that
        /// switches on ItemType treats this step as the end item.
        /// </summary>
        public override ItemType ItemType => ItemType.EndItem;
        protected override string IconName => "end-step";
        /// <summary>
        /// Mirrors the start step's rule: the type test refuses SequenceArrow and its subclasses as
        /// outgoing arrows, so the terminate step cannot lead on to another step.
        /// </summary>
        protected override bool AllowsOutgoing(System.Type arrowType) => !typeof(SequenceArrow).IsAssignableFrom(arrowType);
    }

    /// <summary>
    /// Shares DependentVersionConfiguration with LinkedworkflowItem; only the ItemType and icon
    /// tell the two apart.
    /// </summary>
    public class IncludedWorkflowItem : ImageItem<DependentVersionConfiguration>
    {
        public override ItemType ItemType => ItemType.IncludedWorkflowItem;
        protected override string IconName => "included-workflow";
    }

    public class LinkedworkflowItem : ImageItem<DependentVersionConfiguration>
    {
        public override ItemType ItemType => ItemType.LinkedworkflowItem;
        protected override string IconName => "linked-workflow";
    }

    public class SuitcaseItem : ImageItem<SuitcaseConfiguration>
    {
        public override ItemType ItemType => ItemType.SuitcaseItem;
        protected override string IconName => "suitcase";
    }

    public class TagItem : ImageItem<TagConfiguration>
    {
        public override ItemType ItemType => ItemType.TagItem;
        protected override string IconName => "tag-step";
    }
}
