/*
 * Defines an abstract rule that can render itself as a flow-script expression, and a collection
 * that joins its rules into one expression by an all, any or none relation. FindProblemsAsync
 * turns each script-expression rule and each simplified rule into a FlowScriptExpression and
 * streams every problem that TemplateStringAnalysis reports for them, one expression after
 * another.
 */
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Rules
{
    /// <summary>
    /// XmlInclude registers both subclasses so that XmlSerializer can write and read a
    /// List&lt;FlowRule&gt; whose items are ScriptExpressionRule or SimplifiedRule.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlInclude(typeof(ScriptExpressionRule))]
    [System.Xml.Serialization.XmlInclude(typeof(SimplifiedRule))]

    public abstract class FlowRule
    {
        public abstract string ToFlowScriptExpression();
        public abstract FlowRuleType Type { get; }
    }

    [Serializable()]
    public class FlowRuleCollection
    {
        public enum RuleRelation
        {
            All,
            Any,
            None
        }

        public FlowRuleCollection()
        {
            Rules = new List<FlowRule>();
        }

        public List<FlowRule> Rules { get; set; }

        public RuleRelation Relation { get; set; }

        public IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            // All ScriptExpressionRule items come first, then all SimplifiedRule items, so
            // problems are not reported in the order of Rules; rules of any other subtype are not
            // analysed.
            var expressions = Enumerable.Concat<FlowScriptExpression>(
                Rules.OfType<ScriptExpressionRule>().Select(r => new FlowScriptExpression(r.Expression)),
                Rules.OfType<SimplifiedRule>().Select(r => new FlowScriptExpression(r.ToFlowScriptExpression()))
            );
            return expressions
                .ToAsyncEnumerable()
                .SelectMany(e => TemplateStringAnalysis.FindExpressionProblemsAsync(e, variableSpace, parent));
        }

        public string ToFlowScriptExpression()
        {
            if (this.IsEmpty)
            {
                return "1"; //Default always true
            }

            string between = "";
            string prefix = "(";
            string postfix = ")";

            if (Relation == RuleRelation.Any)
            {
                between = " or ";
            }
            else if (Relation == RuleRelation.All)
            {

                between = " and ";
            }
            else if (Relation == RuleRelation.None)
            {
                // Each rule is negated and the negations are joined with and, so the result holds
                // only when no rule holds; rules a and b give "(not (a)) and (not (b))".
                prefix = "(not (";
                postfix = "))";
                between = " and ";
            }
            else
            {
                throw new NotImplementedException();
            }

            // Each rule is wrapped in its own parentheses so operators inside one rule cannot bind
            // to its neighbours; with All and rules a and b the result is "(a) and (b)". Aggregate
            // without a seed throws on an empty sequence, which the IsEmpty check above rules out.
            return Rules.Select(r => prefix + r.ToFlowScriptExpression() + postfix).Aggregate((sum, next) => sum + between + next);
        }

        public bool IsEmpty
        {
            get
            {
                return !Rules.Any();
            }
        }
    }
}
