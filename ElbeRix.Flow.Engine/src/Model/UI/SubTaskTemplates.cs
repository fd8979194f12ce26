/*
 * These templates turn the sub-task part of a user step into runtime sub-tasks.
 * SubTaskListItemTemplate.CreateItem asks each SubTaskTemplate in turn for its SubTask, and
 * InteractionItemTemplate.Instantiate then sets the layout row and hidden flag on the list item.
 * Each SubTaskTemplate first resolves its pills, title and start-value mappings against the step's
 * values, then passes them to a virtual overload that builds the concrete sub-task.
 * CheckListSubTaskTemplate overrides that last step to build one errand per row of its source
 * table, resolving the sub-task text and pre-blurbs against that row. BlurbTemplate provides the
 * title and value pairs that errands carry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>A title and a value shown on a sub-task (resolved with the row's values).</summary>
    [Serializable]
    public class BlurbTemplate
    {
        /// <summary>
        /// A null title or value is replaced by the empty template, so Create always has two
        /// templates to resolve and turns an empty one into an empty string.
        /// </summary>
        public BlurbTemplate(LocalizedTemplateString title, LocalizedTemplateString value)
        {
            Title = title ?? LocalizedTemplateString.Empty;
            Value = value ?? LocalizedTemplateString.Empty;
        }

        public LocalizedTemplateString Title { get; }

        public LocalizedTemplateString Value { get; }

        /// <summary>
        /// Title is resolved before value, both in the language of the context and against the same
        /// space; for a check list that space is the row's, so both texts can refer to the row's
        /// fields.
        /// </summary>
        internal async Task<Blurb> Create(ITrinketSpace trinkets, IExecutionContext context) =>
            new Blurb(await Resolve.Text(Title, trinkets, context).ConfigureAwait(false), await Resolve.Text(Value, trinkets, context).ConfigureAwait(false));
    }

    /// <summary>A sub-task as designed: the subworkflow it starts, its start mappings and the table its results are added to.</summary>
    [Serializable]
    public abstract class SubTaskTemplate
    {
        /// <summary>
        /// Nulls are normalised here: a missing title, mapping set or output collection becomes an
        /// empty one, and the pills are copied into a new list, so later changes to the caller's
        /// sequence do not reach the template. Target and IconString are kept exactly as given and
        /// may be null.
        /// </summary>
        protected SubTaskTemplate(LocalizedTemplateString title, IEnumerable<LocalizedTemplateString> pills, Guid versionIdentifier, string target, WorkflowVariableCollection outputVariables,
            string iconString, VariableMappingCollection variableMappings)
        {
            Title = title ?? LocalizedTemplateString.Empty;
            Pills = (pills ?? Enumerable.Empty<LocalizedTemplateString>()).ToList();
            VersionIdentifier = versionIdentifier;
            Target = target;
            OutputVariables = outputVariables ?? new WorkflowVariableCollection();
            IconString = iconString;
            VariableMappings = variableMappings ?? VariableMappingCollection.Empty();
        }

        public LocalizedTemplateString Title { get; }
        public IReadOnlyList<LocalizedTemplateString> Pills { get; }
        public Guid VersionIdentifier { get; }
        public string Target { get; }
        public WorkflowVariableCollection OutputVariables { get; }
        public string IconString { get; }
        public VariableMappingCollection VariableMappings { get; }

        /// <summary>
        /// Resolves the parts every sub-task shares, in a fixed order, then hands them to the
        /// overridable overload, so derived classes change only how the final object is built.
        /// </summary>
        internal async Task<SubTask> CreateSubTask(ITrinketSpace trinkets, IExecutionContext context)
        {
            var pills = new List<string>();
            // Pills are resolved one at a time in list order, so the resolved list has the same
            // count and order as Pills; an empty pill template yields an empty string, not a
            // missing entry.
            foreach (var pill in Pills)
            {
                pills.Add(await Resolve.Text(pill, trinkets, context).ConfigureAwait(false));
            }
            var title = await Resolve.Text(Title, trinkets, context).ConfigureAwait(false);
            // Start values come from the mappings resolved against the step's own space, not a row
            // space, and are computed once per sub-task; a check list passes this one dictionary
            // to the sub-task that holds all of its errands.
            var start = await Runtime.Step.StepVariableMappings.Resolve(VariableMappings, trinkets).ConfigureAwait(false);
            return await CreateSubTask(title, pills, start, trinkets, context).ConfigureAwait(false);
        }

        /// <summary>
        /// Default build: a plain SubTask that keeps a reference to this template along with the
        /// resolved title, pills and start values. The space and context go unused here and exist
        /// for overrides that need them.
        /// </summary>
        protected virtual Task<SubTask> CreateSubTask(string title, List<string> pills, TrinketDictionary startValues, ITrinketSpace trinkets, IExecutionContext context) =>
            Task.FromResult(new SubTask(this, title, pills, startValues));
    }

    /// <summary>
    /// Adds only a flag to the base template and keeps the base creation path. Note that the
    /// constructor takes pills as its last argument, unlike the base constructor.
    /// </summary>
    [Serializable]
    public class VerbSubTaskTemplate : SubTaskTemplate
    {
        public VerbSubTaskTemplate(LocalizedTemplateString title, Guid versionIdentifier, string target, WorkflowVariableCollection outputVariables, string iconString, bool allowMultipleInvokes,
            VariableMappingCollection variableMappings, IEnumerable<LocalizedTemplateString> pills)
            : base(title, pills, versionIdentifier, target, outputVariables, iconString, variableMappings)
        {
            AllowMultipleInvokes = allowMultipleInvokes;
        }

        public bool AllowMultipleInvokes { get; }
    }

    /// <summary>
    /// Uses the base creation path, so it produces a plain SubTask. The new-item text, sub-task
    /// text and post-blurbs stay on the template, which that SubTask can reach through its template
    /// reference.
    /// </summary>
    [Serializable]
    public class ItemCreationSubTaskTemplate : SubTaskTemplate
    {
        public ItemCreationSubTaskTemplate(LocalizedTemplateString title, IEnumerable<LocalizedTemplateString> pills, Guid versionIdentifier, string target, WorkflowVariableCollection outputVariables,
            VariableMappingCollection variableMappings, string iconString, LocalizedTemplateString newText, LocalizedTemplateString subTaskText, IEnumerable<BlurbTemplate> postBlurbs,
            ReloadMergeStrategy reloadStrategy)
            : base(title, pills, versionIdentifier, target, outputVariables, iconString, variableMappings)
        {
            // Unlike the base title, NewText and SubTaskText are stored as given and may be null.
            // PostBlurbs is copied into a new list, and a null sequence becomes an empty one.
            NewText = newText; SubTaskText = subTaskText; PostBlurbs = (postBlurbs ?? Enumerable.Empty<BlurbTemplate>()).ToList(); ReloadStrategy = reloadStrategy;
        }

        public LocalizedTemplateString NewText { get; }
        public LocalizedTemplateString SubTaskText { get; }
        public IReadOnlyList<BlurbTemplate> PostBlurbs { get; }
        public ReloadMergeStrategy ReloadStrategy { get; }
    }

    /// <summary>A check list: an errand per row of the source, each worked on through the subworkflow.</summary>
    [Serializable]
    public class CheckListSubTaskTemplate : SubTaskTemplate
    {
        /// <summary>
        /// Builds a check list template. Null blurb sequences become empty lists and a null
        /// SubTaskText becomes the empty template, while NewText, Source and CurrentRowName are
        /// stored as given.
        /// </summary>
        public CheckListSubTaskTemplate(LocalizedTemplateString title, IEnumerable<LocalizedTemplateString> pills, Guid versionIdentifier, string target, WorkflowVariableCollection outputVariables,
            string iconString, IEnumerable<BlurbTemplate> postBlurbs, VariableMappingCollection variableMappings, IEnumerable<BlurbTemplate> preBlurbs, bool allowAdd, LocalizedTemplateString newText,
            LocalizedTemplateString subTaskText, VariableUsage source, string currentRowName, ReloadMergeStrategy reloadStrategy, string uniqueIdentifierColumnName)
            : base(title, pills, versionIdentifier, target, outputVariables, iconString, variableMappings)
        {
            PostBlurbs = (postBlurbs ?? Enumerable.Empty<BlurbTemplate>()).ToList(); PreBlurbs = (preBlurbs ?? Enumerable.Empty<BlurbTemplate>()).ToList(); AllowAdd = allowAdd;
            NewText = newText; SubTaskText = subTaskText ?? LocalizedTemplateString.Empty; Source = source; CurrentRowName = currentRowName; ReloadStrategy = reloadStrategy;
            UniqueIdentifierColumnName = uniqueIdentifierColumnName;
        }

        public IReadOnlyList<BlurbTemplate> PostBlurbs { get; }
        public IReadOnlyList<BlurbTemplate> PreBlurbs { get; }
        public bool AllowAdd { get; }
        public LocalizedTemplateString NewText { get; }
        public LocalizedTemplateString SubTaskText { get; }
        public VariableUsage Source { get; }
        public string CurrentRowName { get; }
        public ReloadMergeStrategy ReloadStrategy { get; }
        public string UniqueIdentifierColumnName { get; }

        /// <summary>
        /// Builds one errand per row of Source. If Source is null, names no variable or is not a
        /// table, Resolve.Rows returns an empty list and the check list has no errands.
        /// </summary>
        protected override async Task<SubTask> CreateSubTask(string title, List<string> pills, TrinketDictionary startValues, ITrinketSpace trinkets, IExecutionContext context)
        {
            var errands = new List<CheckListSubTaskErrand>();
            foreach (var record in await Resolve.Rows(Source, trinkets).ConfigureAwait(false))
            {
                // With no CurrentRowName, the row's fields are layered over the outer values, so a
                // field named like an outer variable hides it. With a name, the whole record
                // becomes one value under that name, placed ahead of the outer space, so only an
                // outer variable of that same name is hidden.
                var space = string.IsNullOrEmpty(CurrentRowName) ? Resolve.RowSpace(record, trinkets) : new JoinedTrinketSpace(new[] { new TrinketDictionary(CurrentRowName, record), trinkets });
                var blurbs = new List<Blurb>();
                // Only the pre-blurbs are resolved per row, in order and against the row's space.
                foreach (var blurb in PreBlurbs)
                {
                    blurbs.Add(await blurb.Create(space, context).ConfigureAwait(false));
                }
                // The index is the count of errands built so far, so rows get 0, 1, 2 and so on in
                // source order. For example, the third row gets index 2. Each errand keeps its
                // record and its resolved text.
                errands.Add(new CheckListSubTaskErrand(errands.Count, await Resolve.Text(SubTaskText, space, context).ConfigureAwait(false), record, blurbs));
            }
            // The check list is created with the shared title, pills and start values, together
            // with the errands in row order.
            return new CheckListSubTask(this, title, pills, startValues, errands);
        }
    }

    /// <summary>The sub-tasks of a user step (adjacent sub-task items are merged into one list).</summary>
    [Serializable]
    public class SubTaskListItemTemplate : InteractionItemTemplate
    {
        /// <summary>
        /// A null sequence becomes an empty list, and the templates are copied, so the item owns
        /// its list.
        /// </summary>
        public SubTaskListItemTemplate(IEnumerable<SubTaskTemplate> subTaskTemplates)
        {
            SubTaskTemplates = (subTaskTemplates ?? Enumerable.Empty<SubTaskTemplate>()).ToList();
        }

        /// <summary>
        /// The cast makes this call bind to the sequence constructor instead of to this params
        /// constructor.
        /// </summary>
        public SubTaskListItemTemplate(params SubTaskTemplate[] subTaskTemplates) : this((IEnumerable<SubTaskTemplate>)subTaskTemplates)
        {
        }

        /// <summary>
        /// The list can be changed after construction; CreateItem reads whatever it holds at that
        /// time.
        /// </summary>
        public List<SubTaskTemplate> SubTaskTemplates { get; }

        /// <summary>
        /// Sub-tasks are created one after another in list order, all against the same outer space.
        /// An empty template list gives a list item with no sub-tasks; its row and hidden flag are
        /// set afterwards by Instantiate.
        /// </summary>
        protected override async Task<InteractionItem> CreateItem(ITrinketSpace trinkets, IExecutionContext context)
        {
            var subTasks = new List<SubTask>();
            foreach (var template in SubTaskTemplates)
            {
                subTasks.Add(await template.CreateSubTask(trinkets, context).ConfigureAwait(false));
            }
            return new SubTaskListItem(subTasks);
        }
    }
}
