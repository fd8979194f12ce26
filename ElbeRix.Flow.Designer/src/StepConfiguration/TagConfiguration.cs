/*
 * Treats a tag step as retired. Problem checking reports one blocker telling the user to remove
 * it, and GetOutput adds no variables. Text is kept on the object, but neither the check nor the
 * output reads it.
 */
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class TagConfiguration : IStepConfiguration
    {
        public DesignerLocalizedString Text { get; set; }

        public IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, ElbeRix.Flow.Connector.Designer.IConnectorProvider connectorProvider, IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
            => FindProblems(step).ToAsyncEnumerable();

        private IEnumerable<WorkflowProblem> FindProblems(ImageItem step)
        {
            // The blocker is raised whatever Text holds, so every workflow that still contains a
            // tag item carries this blocker.
            yield return WorkflowProblem.Blocker("Tag items are no longer supported and must be removed.", step);
        }

        public ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, ElbeRix.Flow.Connector.Designer.IConnectorProvider connectorProvider)
            => new ValueTask<WorkflowVariableCollection>(WorkflowVariableCollection.Empty());
    }
}
