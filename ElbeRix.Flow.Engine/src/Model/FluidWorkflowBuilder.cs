/*
 * Static helpers for building workflows in code. Each Connect method wires a connection on the
 * source step and returns the target, so calls nest into a path such as Connect(a, Connect(b, c)).
 * InLane is the exception: it returns the step it sets, so a lane can be set in the middle of a
 * chain.
 */
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>Connects steps while building a workflow; each method returns the target so that calls chain.</summary>
    public static class FluidWorkflowBuilder
    {
        /// <summary>
        /// isIncluded is passed unchanged to the step's own Connect.
        /// </summary>
        public static T Connect<T>(SingleConnectionStep step, T target, bool isIncluded = false) where T : WorkflowStep
        {
            step.Connect(target, isIncluded);
            return target;
        }

        /// <summary>
        /// Gives an exit with no text or condition that is neither default nor always enabled; the
        /// null text and condition become empty values in UserStepConnection.
        /// </summary>
        public static T Connect<T>(UserStep step, T target) where T : WorkflowStep => Connect(step, target, null, null, false, false);

        public static T Connect<T>(UserStep step, T target, LocalizedTemplateString text, TemplateString condition, bool isDefault, bool isAlwaysEnabled) where T : WorkflowStep
        {
            step.Connect(target, text, condition, isDefault, isAlwaysEnabled);
            return target;
        }

        /// <summary>
        /// A later call replaces the fallback set by an earlier one, because DecisionStep stores a
        /// single fallback.
        /// </summary>
        public static T ConnectFallback<T>(DecisionStep step, T target) where T : WorkflowStep
        {
            step.ConnectFallback(target);
            return target;
        }

        /// <summary>
        /// Rule connections are appended, so the call order is the order the decision lists them.
        /// </summary>
        public static T ConnectWithRules<T>(DecisionStep step, RuleSet rules, T target) where T : WorkflowStep
        {
            step.ConnectWithRules(rules, target);
            return target;
        }

        public static T ConnectSpawn<T>(SplitStep step, T target) where T : WorkflowStep
        {
            step.ConnectSpawn(target);
            return target;
        }

        /// <summary>
        /// Returns the step itself rather than a target, so it can wrap any argument or result of
        /// the Connect calls.
        /// </summary>
        public static T InLane<T>(this T step, Lane lane) where T : WorkflowStep
        {
            step.Lane = lane;
            return step;
        }
    }
}
