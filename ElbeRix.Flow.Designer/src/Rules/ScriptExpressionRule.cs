/*
 * A flow rule whose expression text is stored as entered and returned unchanged as its flow-script
 * expression, reported as the script-expression rule type.
 */
using System;

namespace ElbeRix.Flow.Designer.Rules
{
    [Serializable()]
    public class ScriptExpressionRule : FlowRule
    {
        public string Expression { get; set; }

        public override string ToFlowScriptExpression()
        {
            return Expression;
        }

        public override FlowRuleType Type
        {
            get
            {
                return FlowRuleType.ScriptExpression;
            }
        }
    }
}
