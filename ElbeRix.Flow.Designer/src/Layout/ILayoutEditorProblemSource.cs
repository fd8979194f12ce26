/*
 * Gives the layout editor the problems found for a single instruction.
 */
using ElbeRix.Flow.Designer.Layout.Card;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Layout
{
    interface ILayoutEditorProblemSource
    {
        IEnumerable<InstructionProblem> ProblemsForInstruction(InstructionBase instruction);
    }
}
