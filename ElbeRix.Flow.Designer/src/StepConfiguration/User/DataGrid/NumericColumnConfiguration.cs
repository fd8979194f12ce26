/*
 * Configures a grid column that holds numbers: its format, whether it is hidden, and barcode
 * matching. Its check adds a source rule to the inherited default-value check.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    /// <summary>A number column, shown with a format string.</summary>
    [Serializable]
    public class NumericColumnConfiguration : InputColumnConfiguration
    {
        [FriendlyName("Format")]
        public string FormatString { get; set; }

        public bool Hidden { get; set; }

        [FriendlyName("Match with Barcode")]
        public bool MatchWhenScanningBarcode { get; set; }

        protected override async IAsyncEnumerable<WorkflowProblem> FindMyProblemsAsync(WorkflowVariable sourceOrNull, IVariableSpace rowSpace, ImageItem parent)
        {
            await foreach (var problem in base.FindMyProblemsAsync(sourceOrNull, rowSpace, parent))
                yield return problem;
            // Problems from the default value come first. A source that is present but not simple
            // then adds one blocker; a null source adds nothing.
            if (sourceOrNull != null && !sourceOrNull.IsSimple())
                yield return WorkflowProblem.Blocker(@"A number column cannot have a non-simple source.", parent);
        }
    }
}
