using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Rule
{
    /// <summary>A condition of a workflow (a decision arrow, an assertion): a FlowScript expression that must be true.</summary>
    [Serializable]
    public class RuleSet
    {
        /// <summary>A rule set that never holds.</summary>
        public static readonly RuleSet No = new RuleSet("0");

        /// <summary>A rule set that always holds.</summary>
        public static readonly RuleSet Yes = new RuleSet("1");

        public RuleSet(string expression)
        {
            Expression = expression ?? "0";
        }

        public string Expression { get; }

        public IEnumerable<string> GetUsedVariableNames() => new FlowScriptExpression(Expression).GetUsedVariableNames();

        public async Task<bool> Evaluate(ITrinketSpace trinkets)
        {
            var value = await new FlowScriptExpression(Expression).Evaluate(trinkets).ConfigureAwait(false);
            return value != null && value.ConvertToBooleanTrinket().Value;
        }

        public override string ToString() => Expression;
    }
}
