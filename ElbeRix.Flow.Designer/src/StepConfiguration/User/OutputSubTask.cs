/*
 * Defines an abstract designer item for a sub-task's output, with appearance and configuration
 * properties shown in the property grid and mapping and variable collections hidden from it. Its
 * output variables reach the surrounding flow as one table variable named by Target. Text search
 * and problem analysis cover the title, pills and post-blurbs in a fixed order and then hand over
 * to the base class. Two small serializable classes hold blurb and parameter-mapping pairs.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    public abstract class OutputSubTaskItem : InputInstructionBase, ISubTaskItem
    {
        public abstract SubTaskTemplate Template { get; }

        [UnlocalizedCategory("\t\tAppearance")]
        public DesignerLocalizedString Title { get; set; } = new DesignerLocalizedString();

        public abstract string GetTextLabel(string defaultLanguageCode);

        [Browsable(false)]
        public Guid VersionIdentifier { get; set; }

        [Browsable(false)]
        public List<Guid> SubTaskDependencies { get; set; }

        [Browsable(false)]
        public SerializableVariableMappingCollection VariableMappings { get; set; } = new SerializableVariableMappingCollection();

        [Browsable(false)]
        public SerializableWorkflowVariableCollection OutputVariableCollection { get; set; } = new SerializableWorkflowVariableCollection();

        [UnlocalizedCategory("\t\tAppearance"), FriendlyName("Icon")]
        public string IconString { get; set; }

        [UnlocalizedCategory("\tConfiguration")]
        public List<DesignerLocalizedString> Pills { get; set; } = new List<DesignerLocalizedString>();

        [Browsable(false)]
        public List<string> WorkflowOutputVariables { get; set; }

        [Browsable(false)]
        public SerializableWorkflowVariableCollection StartParameters { get; set; } = new SerializableWorkflowVariableCollection();

        [UnlocalizedCategory("Blurbs"), FriendlyName("Post-Blurbs"), UseSubTaskVariableScope(true)]
        public List<SubTaskItemBlurb> PostBlurbs { get; set; }

        /// <summary>
        /// Variables yielded by this item are classed as initialized in the sub-task rather than
        /// elsewhere in the workflow.
        /// </summary>
        internal override WorkflowVariable.VariableType TargetType => WorkflowVariable.VariableType.InitializedInSubTask;

        /// <summary>
        /// Yields nothing when OutputVariableCollection is null; otherwise yields exactly one
        /// TableVariable whose name is Target and whose columns are the collection's workflow
        /// variables.
        /// </summary>
        internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
        {
            if (OutputVariableCollection == null)
                return AsyncEnumerable.Empty<WorkflowVariable>();

            return new TableVariable(Target, OutputVariableCollection.WorkflowVariableCollection).Yield().ToAsyncEnumerable();
        }

        /// <summary>
        /// Always four columns, whatever the item contains.
        /// </summary>
        public override int WantedColumnSpan
        {
            get { return 4; }
        }

        /// <summary>
        /// Stops at the first hit, so matchingText reports only the earliest match: Title, then
        /// each pill in list order, then each post-blurb's Title before its Value. A null
        /// PostBlurbs list is searched as empty, and the base search runs only when nothing here
        /// matched.
        /// </summary>
        public override Boolean SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Title, searchTerm, out matchingText))
                return true;

            foreach (var item in Pills)
                if (DesignerWorkflowSearch.TryMatchString(item, searchTerm, out matchingText))
                    return true;

            foreach (var postBlurb in PostBlurbs ?? Enumerable.Empty<SubTaskItemBlurb>())
                if (DesignerWorkflowSearch.TryMatchString(postBlurb.Title, searchTerm, out matchingText))
                    return true;
                else if (DesignerWorkflowSearch.TryMatchString(postBlurb.Value, searchTerm, out matchingText))
                    return true;

            return base.SearchForText(searchTerm, out matchingText);
        }

        /// <summary>
        /// Problems come out in a fixed order: Title against the given variable space, pills
        /// against the pills variable space, post-blurbs against the post-blurb variable space, and
        /// base-class problems last.
        /// </summary>
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem? parent)
        {
            await foreach (var _ in TemplateStringAnalysis.FindProblemsAsync(Title, variableSpace, parent))
                yield return _;

            await foreach (var _ in Pills.ToAsyncEnumerable().SelectMany(_ => TemplateStringAnalysis.FindProblemsAsync(_, this.PillsVariableSpace(variableSpace), parent)))
                yield return _;

            // Built once and shared by every blurb's Title and Value analysis instead of being
            // rebuilt for each blurb.
            var postBlurbsVariableSpace = this.PostBlurbsVariableSpace(variableSpace);
            // For each blurb, Title problems are reported before Value problems. A null PostBlurbs
            // list yields no problems.
            await foreach (var _ in (PostBlurbs ?? Enumerable.Empty<SubTaskItemBlurb>()).ToAsyncEnumerable().SelectMany(_ => TemplateStringAnalysis.FindProblemsAsync(_.Title, postBlurbsVariableSpace, parent).Concat(TemplateStringAnalysis.FindProblemsAsync(_.Value, postBlurbsVariableSpace, parent))))
                yield return _;

            await foreach (var _ in base.FindProblemsAsync(variableSpace, parent))
                yield return _;
        }
        /// <summary>
        /// The constructor is protected, so only derived types can create instances.
        /// </summary>
        protected OutputSubTaskItem() { }
    }

    /// <summary>
    /// Holds one post-blurb entry. Both Title and Value are searched and checked as template
    /// strings by OutputSubTaskItem.
    /// </summary>
    [Serializable]
    public class SubTaskItemBlurb
    {
        public DesignerLocalizedString Title { get; set; }
        public DesignerLocalizedString Value { get; set; }
    }

    [Serializable]
    public class ParameterMapping
    {
        public string ParameterName { get; set; }
        public String Value { get; set; }
    }
}
