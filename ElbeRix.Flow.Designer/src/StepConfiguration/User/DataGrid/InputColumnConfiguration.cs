using System;
using System.Collections.Generic;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    /// <summary>
    /// A column the user can type into: whether it is editable (always, or only in new rows), the
    /// value a new row starts with, and how a reload merges the values.
    /// </summary>
    [Serializable]
    public abstract class InputColumnConfiguration : ColumnConfiguration
    {
        [FriendlyName("Editable")]
        public bool IsEditable { get; set; }

        [FriendlyName("Only editable for new rows")]
        public bool EditableForNew { get; set; }

        /// <summary>A template string over the variables outside the grid.</summary>
        [FriendlyName("Default Value")]
        public string DefaultValue { get; set; }

        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Reload Behavior")]
        public ReloadStrategy ReloadStrategy { get; set; }

        protected override async IAsyncEnumerable<WorkflowProblem> FindMyProblemsAsync(WorkflowVariable sourceOrNull, IVariableSpace rowSpace, ImageItem parent)
        {
            if (string.IsNullOrEmpty(DefaultValue))
                yield break;
            await foreach (WorkflowProblem problem in TemplateStringAnalysis.FindProblemsAsync(TemplateString.Parse(DefaultValue), rowSpace, parent))
                yield return problem;
        }
    }
}
