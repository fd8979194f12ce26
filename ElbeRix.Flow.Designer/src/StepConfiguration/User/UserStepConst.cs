/*
 * Shared user step labels: category and property names, a reloading tooltip, the unique identifier
 * column label and the hide condition label. As const fields, their values are compiled into each
 * caller, so a changed value takes effect only once those callers are rebuilt.
 */
namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    public static class UserStepConst
    {
        public const string Appearance = "Appearance";
        public const string Reloading = "Reloading";
        public const string AutoForward = "Auto Forward";
        public const string ReloadBehavior = "Reload Behavior";
        public const string MergeBehavior = "Merge Behavior";
        public const string SelectionMergeBehavior = "Selection Merge Behavior";
        public const string SelectionReloadBehavior = "Selection Reload Behavior";

        public const string ReloadingExplanationTooltip = "Reloading is only available for user steps with incoming data arrows.";

        public const string UniqueIdColumn = "Unique Identifier Column";

        public const string ConditionToHide = "Condition To Hide";
    }
}
