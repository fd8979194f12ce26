using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.CanvasItems
{
    /// <summary>
    /// An embedded sub-process of a user step: its own items (in <see cref="SubworkflowConfiguration.Items"/>),
    /// attached by an association arrow to the user step whose sub-task runs it.
    /// </summary>
    public class SubworkflowItem : ImageItem<SubworkflowConfiguration>, Canvas.INestedCanvasItem
    {
        string Canvas.INestedCanvasItem.NestedCanvasName => TextLabelItemText;
        IEnumerable<CanvasItem> Canvas.INestedCanvasItem.NestedItems => Configuration?.Items ?? new List<CanvasItem>();

        public override ItemType ItemType => ItemType.SubworkflowItem;
        protected override string IconName => "subworkflow";

        /// <summary>The items of the sub-process and, recursively, of the sub-processes inside it.</summary>
        public IEnumerable<CanvasItem> AllCanvasItems
        {
            get
            {
                var items = Configuration?.Items ?? new List<CanvasItem>();
                return items.Concat(items.OfType<SubworkflowItem>().SelectMany(s => s.AllCanvasItems)).ToList();
            }
        }

        /// <summary>The user step the sub-process belongs to (the other end of its association arrow).</summary>
        public UserTaskItem GetUserStepItem()
        {
            return ConnectedArrows.OfType<AssociationArrow>()
                .Select(a => a.SinkItem == this ? a.TargetItem : a.SinkItem)
                .OfType<UserTaskItem>()
                .FirstOrDefault();
        }

        /// <summary>The sub-task of the user step that starts this sub-process, or null.</summary>
        public ISubTaskItem GetSubTaskItem(UserTaskItem userTaskItem)
        {
            var identifier = Configuration?.SubworkflowIdentifier;
            return userTaskItem?.Configuration?.Instructions?.OfType<ISubTaskItem>().FirstOrDefault(t => t.VersionIdentifier == identifier);
        }

        public bool CanHighlightItem(CanvasItem item) => AllCanvasItems.Contains(item);

        public IEnumerable<WorkflowSearchResult> GetSearchResult(SearchCondition searchCondition)
        {
            foreach (var item in Configuration?.Items ?? new List<CanvasItem>())
            {
                if (item.SearchForText(searchCondition, out var match))
                {
                    yield return new WorkflowSearchResult(match, item);
                }
                if (item is SubworkflowItem inner)
                {
                    foreach (var result in inner.GetSearchResult(searchCondition))
                    {
                        yield return result;
                    }
                }
            }
        }

        /// <summary>
        /// The sub-process starts with the variables visible at its user step: they become the start
        /// parameters of the sub-task and of the sub-process's start step.
        /// </summary>
        internal async Task UpdateInputAndOutput(WorkflowAnalysis analysis)
        {
            var userStep = GetUserStepItem();
            var subTask = GetSubTaskItem(userStep);
            if (userStep == null || subTask == null)
            {
                return;
            }
            var space = await analysis.GetVariableSpace(userStep);
            var inputs = new WorkflowVariableCollection(space ?? Enumerable.Empty<WorkflowVariable>());
            subTask.StartParameters = new SerializableWorkflowVariableCollection(inputs);
            var start = Configuration?.Items.OfType<InitialStepItem>().FirstOrDefault();
            if (start?.Configuration != null)
            {
                start.Configuration.StartParameters = new SerializableWorkflowVariableCollection(new WorkflowVariableCollection(inputs));
            }
        }
    }

    public class MachineTaskItem : ImageItem<MachineStepConfiguration>
    {
        public override ItemType ItemType => ItemType.MachineTaskItem;
        protected override string IconName => "machine-step";
        public bool ConfiguredForOnline => Configuration?.ConfiguredForOnline ?? false;

        /// <summary>Searches the connector task of the step (through its connector's editor).</summary>
        public bool SearchForText(SearchCondition searchCondition, IConnectorProvider connectorProvider, out SearchMatch match)
        {
            match = null;
            return Configuration != null && Configuration.SearchForText(this, searchCondition, connectorProvider, out match);
        }
    }
}
