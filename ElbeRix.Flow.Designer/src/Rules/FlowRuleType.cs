/*
 * How a flow rule is written: as a script expression or in simplified form.
 */
namespace ElbeRix.Flow.Designer.Rules
{
    public enum FlowRuleType
    {
        ScriptExpression,
        Simplified
    }
}
