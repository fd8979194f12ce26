/*
 * Configures a check-list sub-task in the designer and turns that configuration into an
 * engine-side template. The settings are a source table variable, a row variable name, blurbs
 * shown before each sub-item, the per-row sub-task text and reload matching settings. The Template
 * property builds the template from these settings together with inherited ones. GetTextLabel
 * supplies display text, and SearchForText checks this class's fields before falling back to the
 * base search. FindProblemsAsync stops early if the source table is missing. Otherwise it checks
 * the row name, the text and the blurbs, then appends the base problems.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using VariableUsage = ElbeRix.Flow.Engine.Model.Variables.VariableUsage;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName("Check List Sub-Task")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/check-list-sub-task")]
    public class CheckListSubTask : OutputSubTaskItem
    {
        /// <summary>
        /// Source of sub-item collection
        /// </summary>
        [UnlocalizedCategory("	Configuration")]
        [FriendlyName("Source")]
        [IsDataSetReference(true)]
        public DesignerVariableUsage Source { get; set; }

        /// <summary>
        /// The variable of the current row or sub-item name
        /// </summary>
        [UnlocalizedCategory("	Configuration")]
        [FriendlyName("Row Variable")]
        public String CurrentRowName { get; set; }

        /// <summary>
        /// Blurbs to add before the respective sub-item
        /// </summary>
        [UnlocalizedCategory("Blurbs")]
        [FriendlyName("Pre-Blurbs")]
        public List<SubTaskItemBlurb> PreBlurbs { get; set; }

        /// <summary>
        /// Sub-task item title in sub-tasks box
        /// </summary>
        [UnlocalizedCategory("	Configuration")]
        [FriendlyName("Sub Task Text")]
        [VariableStringScope("Source")]
        public DesignerLocalizedString SubTaskText { get; set; } 
            = new DesignerLocalizedString();
        
        /// <summary>
        /// Hidden from the property grid by Browsable(false), but its value is still passed into
        /// the template.
        /// </summary>
        [Browsable(false)]
        [UnlocalizedCategory("	Configuration")]
        [FriendlyName("Allow add")]
        public bool AllowAdd { get; set; }
        
        /// <summary>
        /// Converted to the engine's merge strategy by UserInstructionConverter when the template
        /// is built.
        /// </summary>
        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Reload Behavior")]
        public ReloadStrategy ReloadStrategy { get; set; }
        
        /// <summary>
        /// Source column used when matching sub-tasks for new/obsolete and update
        /// </summary>
        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Unique Identifier Column")]
        [IsDataSetColumn(true, "Source")]
        public string UniqueIdentifierColumnName { get; set; }

        /// <summary>
        /// Builds a new template on every read. Pills whose text is empty in every language are
        /// filtered out before conversion.
        /// </summary>
        public override SubTaskTemplate Template => new CheckListSubTaskTemplate(
            Title.ToLocalizedTemplateString(),
            Pills.Where(b => !DesignerLocalizedStringExtensions.IsAllEmptyText(b)).Select(p => p.ToLocalizedTemplateString()),
            VersionIdentifier,
            Target,
            OutputVariableCollection.WorkflowVariableCollection,
            IconString,
            PostBlurbs.ToBlurbTemplateList(),
            VariableMappings.VariableMappingCollection,
	    PreBlurbs.ToBlurbTemplateList(),
            AllowAdd,
            LocalizedTemplateString.Empty,
            SubTaskText.ToLocalizedTemplateString(),
            Source,
            CurrentRowName,
            UserInstructionConverter.ToEngineMergeStrategy(ReloadStrategy),
            UniqueIdentifierColumnName);

        public override string GetTextLabel(string defaultLanguageCode)
        {
            // Falls back to the first stored string when the default language has none. For
            // example, if the default is "de" and only an "en" string exists, the English text
            // becomes the label.
            var defaultText = this.SubTaskText.GetLanguageStringOrNull(defaultLanguageCode) ?? this.SubTaskText.Strings.FirstOrDefault();
            if (defaultText == null)
            {
                // Returns an empty label, never null, when SubTaskText holds no strings at all.
                return string.Empty;
            }

            return defaultText.GetCleanText();
        }

        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // Checks are made in a fixed order and the first match returns immediately. When
            // Source or its usage is null, a null string is passed to the matcher.
            if (WorkflowSearch.TryMatchString(Source?.VariableUsage?.ToString(), searchTerm, false, true, out matchingText))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(CurrentRowName, searchTerm, true, out matchingText))
            {
                return true;
            }

            if (DesignerWorkflowSearch.TryMatchString(SubTaskText, searchTerm, out matchingText))
            {
                return true;
            }
						    
            // A null PreBlurbs list is treated as empty. For each blurb, the title is checked
            // before the value.
            foreach (var b in PreBlurbs ?? Enumerable.Empty<SubTaskItemBlurb>())
            {
                if (DesignerWorkflowSearch.TryMatchString(b.Title, searchTerm, out matchingText))
                {
                    return true;
                }
                if(DesignerWorkflowSearch.TryMatchString(b.Value, searchTerm, out matchingText))
                {
                    return true;
                }
            }

            // Reached only when none of this class's fields matched, so matches here take
            // precedence over inherited fields.
            return base.SearchForText(searchTerm, out matchingText);
        }
				
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, CanvasItems.ImageItem parent)
        {
	    // A missing or unresolvable source produces a single blocker and ends analysis. The later
	    // text checks depend on Source resolving.
	    if (Source == null)
            {
                yield return WorkflowProblem.Blocker("Cannot find source table", parent);
                yield break;
            }
            else if (!variableSpace.CanResolve(Source))
            {
                yield return
                    WorkflowProblem.Blocker($"Cannot find table variable {Source.VariableUsage}", parent);
                yield break;
            }

            // An empty or invalid row name is reported but does not stop analysis, so text and
            // blurb problems are still listed.
            if (string.IsNullOrEmpty(CurrentRowName) || !WorkflowVariable.IsValidName(CurrentRowName))
            {
                yield return WorkflowProblem.Blocker("You must enter a valid row variable name.", parent);
            }

            // Source is passed along with the variable space so that references scoped to the
            // source table, as declared by VariableStringScope, can be checked.
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(SubTaskText, variableSpace, Source, parent))
            {
                yield return problem;
            }

            // The blurb variable space is computed once and shared by every blurb. For each blurb,
            // title problems come before value problems.
            var preBlurbsVariableSpace = this.PreBlurbsVariableSpace(variableSpace);
            await foreach (var problem in (PreBlurbs ?? Enumerable.Empty<SubTaskItemBlurb>()).ToAsyncEnumerable().SelectMany(p =>
                {
					return TemplateStringAnalysis.FindProblemsAsync(p.Title, preBlurbsVariableSpace, parent)
                        .Concat(TemplateStringAnalysis.FindProblemsAsync(p.Value, preBlurbsVariableSpace, parent));
                }))
            {
                yield return problem;
            }

            
            // Inherited checks run last, so their problems follow this class's own.
            await foreach(var problem in base.FindProblemsAsync(variableSpace, parent))
            {
                yield return problem;
            }
        }
    }
}
