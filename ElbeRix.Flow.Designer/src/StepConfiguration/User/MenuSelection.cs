/*
 * Defines a designer step that asks the user to pick one row from a table variable, and exposes
 * its settings as categorised property-grid properties. FindProblemsAsync first passes on the base
 * class's problems. It then checks the table source, key field and row text as a dependent chain,
 * and after that the default value and prompt. SearchForText looks through the same text-bearing
 * properties in a fixed order and falls back to the base search when none matches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable, FriendlyName("Menu Selection Input"),
     System.ComponentModel.Design.HelpKeyword("flow-studio/applications/workflow/user-step/menu-selection-input")]
    public class MenuSelection : InputInstructionBase, IInstructionWithPrompt
    {
        [UnlocalizedCategoryAttribute("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }


        /// <summary>
        /// Hidden from the property grid. The getter always returns null. Setting it replaces
        /// Source with a table-typed usage of the given id, so the value is only ever kept in
        /// Source.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string DataSetId
        {
            get { return null; }
            set { Source = new VariableUsage(Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Table, value); }
        }

        [UnlocalizedCategoryAttribute("	Data Source")]
        [FriendlyName("Table Variable")]
        [IsDataSetReference(true)]
        public DesignerVariableUsage Source { get; set; }


        [UnlocalizedCategoryAttribute("Behaviour")]
        [FriendlyName("Default Value")]
        [EditAsTemplateString]
        public string DefaultValue { get; set; }


        /// <summary>
        /// Scoped to Source, matching the extra Source argument FindProblemsAsync passes when it
        /// analyses this text.
        /// </summary>
        [UnlocalizedCategoryAttribute("Appearance")]
        [FriendlyName("Row Text")]
        [VariableStringScope("Source")]
        public DesignerLocalizedString RowText { get; set; }

        /// <summary>
        /// Names a column of the Source table. FindProblemsAsync raises a blocker when this is
        /// empty or is not among the resolved table's members.
        /// </summary>
        [UnlocalizedCategoryAttribute("Behaviour")]
        [FriendlyName("Field To Select")]
        [IsDataSetColumn(true, "Source")]
        public string KeyFieldId { get; set; }

        [UnlocalizedCategoryAttribute("Empty Option")]
        [FriendlyName("Show Empty Option")]
        public bool HasEmptyOption { get; set; }

        [UnlocalizedCategoryAttribute("Empty Option")]
        [FriendlyName("Text Of Empty Option")]
        public DesignerLocalizedString EmptyOptionText { get; set; }

        [UnlocalizedCategoryAttribute("Empty Option")]
        [FriendlyName("Allow Empty Option Selection")]
        public bool AllowEmptyOption { get; set; }

        [UnlocalizedCategoryAttribute("Reloading")]
        [FriendlyName("Selection Merge Behavior")]
        public ReloadMergeStrategy ReloadMergeStrategy { get; set; }

        /// <summary>
        /// Problems are yielded lazily in a fixed order: the base class's first, then source and
        /// key field, row text, default value, and finally the prompt.
        /// </summary>
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
            {
                yield return problem;
            }

            // The branches are exclusive and ordered so each check runs only when the earlier ones
            // pass. For example, a null Source yields one blocker and skips the key field and row
            // text checks entirely.
            if (Source == null)
            {
                yield return WorkflowProblem.Blocker("List Presentation requires a Table Variable to be be selected", parent).ToInstructionProblem(this, nameof(Source));
            }
            else if (!variableSpace.CanResolve(Source))
            {
                yield return WorkflowProblem.Blocker($"Table variable {Source} cannot be resolved.", parent).ToInstructionProblem(this, nameof(Source));
            }
            else if (string.IsNullOrEmpty(KeyFieldId))
            {
                yield return WorkflowProblem.Blocker("Menu selection inputs require a key field to be selected.", parent).ToInstructionProblem(this, nameof(KeyFieldId));
            }
            else
            {
                // Resolve is reached only after CanResolve succeeded. A key field missing from the
                // table's Members still lets row text be analysed below.
                if (!variableSpace.Resolve<TableVariable>(Source).Members.ContainsKey(KeyFieldId))
                {
                    yield return WorkflowProblem.Blocker($"Key field {KeyFieldId} is not a part of data set {Source}", parent).ToInstructionProblem(this, nameof(KeyFieldId));
                }

                await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(RowText, variableSpace, Source, parent))
                {
                    yield return problem.ToInstructionProblem(this, nameof(RowText));
                }
            }

            // DefaultValue is held as a raw string, so it is parsed into a template before
            // analysis. Null or empty means no default and yields nothing here.
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(TemplateString.Parse(DefaultValue), variableSpace, parent))
                {
                    yield return problem.ToInstructionProblem(this, nameof(DefaultValue));
                }
            }

            // Runs whatever the outcome of the Source checks above.
            await foreach (var problem in TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent))
            {
                yield return problem.ToInstructionProblem(this, nameof(Prompt));
            }
        }

        /// <summary>
        /// Stops at the first field that matches, so matchingText describes only that field. Fields
        /// are checked as prompt, source name, default value, row text, key field and empty option
        /// text, then the base search.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
            {
                return true;
            }
            // The null-conditional chain turns a missing Source or usage into a null string before
            // matching.
            if (WorkflowSearch.TryMatchString(Source?.VariableUsage?.ToString(), searchTerm, false, true, out matchingText))
            {
                return true;
            }
            if (WorkflowSearch.TryMatchString(DefaultValue, searchTerm, out matchingText))
            {
                return true;
            }
            if (DesignerWorkflowSearch.TryMatchString(RowText, searchTerm, out matchingText))
            {
                return true;
            }
            if (WorkflowSearch.TryMatchString(KeyFieldId, searchTerm, out matchingText))
            {
                return true;
            }
            if (DesignerWorkflowSearch.TryMatchString(EmptyOptionText, searchTerm, out matchingText))
            {
                return true;
            }
            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
