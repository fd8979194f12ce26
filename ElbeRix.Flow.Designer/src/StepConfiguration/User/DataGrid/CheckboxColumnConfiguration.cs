/*
 * Checks a checkbox input column for problems by passing on every problem the base input column
 * reports, then adding a blocker when a source variable is given but is not simple.
 */
namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
    using ElbeRix.Controls.PropertyGrid;
    using ElbeRix.Flow.Designer.Analysis;
    using ElbeRix.Flow.Engine.Model.Variables;
    using ElbeRix.Framework;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Define a checkbox input column.
    /// </summary>
    [Serializable]
    public class CheckboxColumnConfiguration : InputColumnConfiguration
    {
        /// <summary>
        /// A null source skips the extra check, and the blocker is attached to the parent canvas
        /// item.
        /// </summary>
        protected override async IAsyncEnumerable<WorkflowProblem> FindMyProblemsAsync(Engine.Model.Variables.WorkflowVariable? sourceOrNull, Engine.Model.Variables.IVariableSpace rowSpace, CanvasItems.ImageItem parent)
        {
            // Base problems are streamed first, so they always come before the source check.
            await foreach (var problem in base.FindMyProblemsAsync(sourceOrNull, rowSpace, parent))
            {
                yield return problem;
            }

            if (sourceOrNull != null && !sourceOrNull.IsSimple())
            {
                // Isn't valid as the checkbox source.
                yield return WorkflowProblem.Blocker(@"A text column cannot have a non-simple source.", parent);
            }
        }
    }
}
