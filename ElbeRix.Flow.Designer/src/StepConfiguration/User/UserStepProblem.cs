namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    using Analysis;
    using ElbeRix.Flow.Designer.CanvasItems;
    using ElbeRix.Framework.Search;

    /// <summary>
    /// Represents a problem that was found when chcking a user step for errors.
    /// </summary>
    public class UserStepProblem : WorkflowProblem
    {
        /// <summary>
        /// Creates the problem.
        /// </summary>
        /// <param name="text">The message of the problem.</param>
        /// <param name="propertyNameOrNull">The name of the property that where the problem can be found.</param>
        /// <param name="item">The item with the problem.</param>
        /// <param name="severity">The severity of the problem.</param>
        public UserStepProblem(string text, string? propertyNameOrNull, ImageItem? item, WorkflowProblemSeverity severity)
            : base(text, item, searchTermOrNull: null, severity)
        {
            // A null property name leaves the problem tied only to the item, with no property to
            // point at.
            PropertyNameOrNull = propertyNameOrNull;
        }

        /// <summary>
        /// Gets the name of the property that where the problem can be found.
        /// </summary>
        public string? PropertyNameOrNull
        {
            get;
        }
    }
}
