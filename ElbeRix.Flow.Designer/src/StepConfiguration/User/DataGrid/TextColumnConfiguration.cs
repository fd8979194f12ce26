/*
 * Configures a grid column that holds text, which may be marked as the calendar's date column. Its
 * source is checked the same way as a number column's.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    /// <summary>A text column (or, for a calendar, the date column).</summary>
    [Serializable]
    public class TextColumnConfiguration : InputColumnConfiguration
    {
        public bool Hidden { get; set; }

        [FriendlyName("Match with Barcode")]
        public bool MatchWhenScanningBarcode { get; set; }

        /// <summary>The calendar's date column, whose settings are fixed.</summary>
        public bool IsDateColumn { get; set; }

        /// <summary>
        /// Yields the base class's default-value problems first, then one blocker if a source is
        /// given and is not simple. With no source, only the base problems remain.
        /// </summary>
        protected override async IAsyncEnumerable<WorkflowProblem> FindMyProblemsAsync(WorkflowVariable sourceOrNull, IVariableSpace rowSpace, ImageItem parent)
        {
            await foreach (var problem in base.FindMyProblemsAsync(sourceOrNull, rowSpace, parent))
                yield return problem;
            if (sourceOrNull != null && !sourceOrNull.IsSimple())
                yield return WorkflowProblem.Blocker(@"A text column cannot have a non-simple source.", parent);
        }
    }
}
