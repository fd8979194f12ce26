/*
 * Per-step logic: computes a step's output variables and streams the problems found in it as
 * WorkflowProblem values. Both use the variable space and connector provider, and problem finding
 * also receives analysis contexts keyed by Guid.
 */
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer
{
    internal interface IStepConfiguration
    {
        ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider);
        IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider, IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts);
    }
}
