/*
 * Describes a designer input in which the user picks images from the rows of a table variable,
 * with property-grid settings for the source table, default selection, prompt, item text, image
 * source, multi-selection and reload behavior. MultiSelect decides the output shape: TargetType
 * and GetYieldedVariables both read it, giving one record from the table when it is off and a list
 * of records when it is on. GetYieldedVariables and FindProblemsAsync both resolve Source through
 * the given variable space, so a missing or unresolvable Source yields no variable and is reported
 * as a blocking problem.
 */
#nullable enable

using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml.Serialization;

#nullable disable

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
	/// <summary>
	/// A user selectable image.
	/// </summary>
	[global::ElbeRix.Framework.FriendlyName("Image Selection Input")]
	[global::System.Serializable(), XmlType(TypeName = "ImageSelectionInput")]
	[HelpKeyword("flow-studio/applications/workflow/user-step/image-selection-input")]
	public class ImageSelectionInstruction : InputInstructionBase, IInstructionWithPrompt
	{
        /// <summary>
        /// Backing field for MultiSelect, kept explicit so that its setter can announce a
        /// target-type change.
        /// </summary>
        private bool _multiselect;

        [UnlocalizedCategory("\tData Source")]
        [FriendlyName("Table Variable")]
        [IsDataSetReference(true)]
        public DesignerVariableUsage Source
        {
            get;
            set;
        }

        [UnlocalizedCategory("\tData Source")]
        [FriendlyName("Default Selection")]
        [VariableStringScope("Source"), EditAsTemplateString]
        public string DefaultSelectionExpression
        {
            get;
            set;
        }

        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt
        {
            get;
            set;
        }

        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Item Text")]
        [VariableStringScope("Source")]
        public DesignerLocalizedString ItemText
        {
            get;
            set;
        }

        [UnlocalizedCategory("Appearance")]
        [VariableStringScope("Source"), EditAsTemplateString]
        [FriendlyName("Image Source")]
        public string ImageSource
        {
            get;
            set;
        }

        [UnlocalizedCategory("Appearance")]
        [FriendlyName("Allow Multiple Selections")]
        public bool MultiSelect
        {
            get { return _multiselect; }
            set
            {
                _multiselect = value;
                // TargetType is derived from MultiSelect, so listeners are told the output type
                // changed after every assignment, even one that sets the same value.
                this.OnTargetTypeChanged();
            }
        }

        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Selection Reload Behavior")]
        public ReloadStrategy ReloadStrategy { get; set; }

        public override int WantedColumnSpan
        {
            get { return 4; }
        }

        internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
        {
            if (Source != null && variableSpace.CanResolve(Source))
            {
                TableVariable table = variableSpace.Resolve<TableVariable>(Source);
                // Single selection yields one row variable named after Target, while multiple
                // selection yields a copy of the whole table renamed to Target, matching
                // ListOfRecordsFromTable.
                if (!MultiSelect)
                    return Monads.Yield<RecordVariable>(table.ToRowVariable(Target)).ToAsyncEnumerable();
                else
                    return Monads.Yield<WorkflowVariable>(table.CloneAndRename(Target)).ToAsyncEnumerable();
            }
            // When there is no Source, or the variable space cannot resolve it, nothing is
            // yielded; FindProblemsAsync reports that case.
            return AsyncEnumerable.Empty<WorkflowVariable>();
        }

        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
                yield return problem;
            // The two Source checks exclude each other, so at most one Source blocker is reported,
            // and a resolvable Source adds none.
            if (Source != null && !variableSpace.CanResolve(Source))
            {
                yield return WorkflowProblem.Blocker($"Cannot find table variable {Source.VariableUsage}", parent).ToInstructionProblem(this, nameof(Source));
            }
            else if (Source == null)
            {
                yield return WorkflowProblem.Blocker("Must select a source", parent).ToInstructionProblem(this, nameof(Source));
            }
            await foreach (var problem in Prompt.FindProblemsAsync(variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(this.Prompt));
            // ItemText is checked with Source passed in, matching its VariableStringScope
            // attribute, so its references are validated against the source table.
            await foreach (var problem in ItemText.FindProblemsAsync(variableSpace, Source, parent))
                yield return problem.ToInstructionProblem(this, nameof(this.ItemText));
        }

        internal override WorkflowVariable.VariableType TargetType => MultiSelect ? WorkflowVariable.VariableType.ListOfRecordsFromTable : WorkflowVariable.VariableType.RecordFromTable;
    }
}
