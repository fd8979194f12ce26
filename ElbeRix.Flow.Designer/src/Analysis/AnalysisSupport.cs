using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Designer.Analysis
{
    /// <summary>
    /// Where a variable is used: a property of a step (e.g. a user step's exits). Problems found in
    /// the text or rules kept there are reported on the step.
    /// </summary>
    public class VariableReference
    {
        public VariableReference(ImageItem item, string propertyName)
        {
            Item = item;
            PropertyName = propertyName;
        }

        public ImageItem Item { get; }

        public string PropertyName { get; }

        /// <summary>An expression (empty: nothing to check) against the variables visible at the step.</summary>
        public IAsyncEnumerable<WorkflowProblem> AnalyzeTextExpressionUsage(string expression, IVariableSpace variableSpace)
            => string.IsNullOrWhiteSpace(expression)
                ? AsyncEnumerable.Empty<WorkflowProblem>()
                : new FlowScriptExpression(expression).FindExpressionProblemsAsync(variableSpace, Item);

        public IAsyncEnumerable<WorkflowProblem> AnalyzeFlowRuleCollectionUsage(FlowRuleCollection rules, IVariableSpace variableSpace)
            => rules == null ? AsyncEnumerable.Empty<WorkflowProblem>() : rules.FindProblemsAsync(variableSpace, Item);
    }

    /// <summary>What a finished analysis offers its callers.</summary>
    internal interface IAnalysisResult
    {
        WorkflowVariableCollection DefaultUniverse { get; }
    }

    internal partial class WorkflowAnalysis : IAnalysisResult
    {
    }

    public enum ParameterDirection
    {
        Input,
        Output,
        InputOutput
    }

    /// <summary>A step item that may call a subworkflow version (Guid.Empty: none).</summary>
    public interface IStep
    {
        Guid SubworkflowIdentifier { get; }
    }

    /// <summary>
    /// A step that calls another workflow with named parameters. No step of the current canvas
    /// model does (subworkflows are nested canvases, linked workflows map variables), so the
    /// header check over these finds nothing to check.
    /// </summary>
    public abstract class ISubworkflowStep : ImageItem
    {
        public abstract Guid VersionIdentifier { get; }

        public abstract IEnumerable<SubworkflowParameterMapping> ParameterMapping { get; }
    }

    public class SubworkflowParameterMapping
    {
        public string Source { get; set; }

        public string Target { get; set; }
    }

    /// <summary>The analysed signature of a called workflow: its parameters and their directions.</summary>
    public class FlowAnalysisModel
    {
        public FlowAnalysisModel(IEnumerable<SubworkflowParameter> parameters)
        {
            Root = new FlowAnalysisRoot(new SubworkflowSignature(parameters));
        }

        public FlowAnalysisRoot Root { get; }
    }

    public class FlowAnalysisRoot
    {
        public FlowAnalysisRoot(SubworkflowSignature workflow) => Workflow = workflow;

        public SubworkflowSignature Workflow { get; }
    }

    public class SubworkflowSignature
    {
        public SubworkflowSignature(IEnumerable<SubworkflowParameter> parameters) => Parameters = parameters.ToList();

        public IReadOnlyList<SubworkflowParameter> Parameters { get; }
    }

    public class SubworkflowParameter
    {
        public string Name { get; set; }

        public ParameterDirection Direction { get; set; }
    }
}
