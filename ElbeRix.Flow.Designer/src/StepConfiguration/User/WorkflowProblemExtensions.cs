namespace ElbeRix.Flow.Designer.StepConfiguration.User {
    using Analysis;
    using CanvasItems;

    /// <summary>
    /// Handles conversion of user step problems to instruction problems.
    /// </summary>
    internal static class WorkflowProblemExtensions
    {
        /// <summary>
        /// Converts the problem to an instruction problem.
        /// </summary>
        /// <param name="problem">The problem to convert.</param>
        /// <param name="instruction">The instruction to add.</param>
        /// <param name="propertyNameOrNull">The name of the property of the instruction with the problem.</param>
        /// <returns>The problem as a instruction problem.</returns>
        public static InstructionProblem ToInstructionProblem(this WorkflowProblem problem, InstructionBase instruction, string? propertyNameOrNull = null)
        {
            // The search term is not carried over, and the instruction and property name are added
            // to the new problem.
            return new InstructionProblem(problem.Text, instruction,
                propertyNameOrNull, problem.ImageItemOrNull, problem.Severity);
        }

        /// <summary>
        /// Converts the problem to a user step problem decorated with the property name.
        /// </summary>
        /// <param name="problem">The problem to convert.</param>
        /// <param name="propertyNameOrNull">The name of the property of the instruction with the problem.</param>
        /// <returns>The problem as a instruction problem.</returns>
        public static UserStepProblem ToUserStepProblem(this WorkflowProblem problem, string? propertyNameOrNull)
        {
            // Only the text, item and severity are copied. The new problem has no search term even
            // if the original had one.
            return new UserStepProblem(problem.Text, propertyNameOrNull,
                problem.ImageItemOrNull, problem.Severity);
        }
    }
}
