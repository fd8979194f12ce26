/*
 * Configures a step that runs a flow script and stores the script's result under a chosen variable
 * name. Setting either the script or the target name clears the cached output, so the next
 * GetOutput call computes it again; the cache is left out of both binary and XML serialization.
 * FindProblemsAsync reports an invalid target name as a blocker and then streams the problems
 * found by analysing the script. GetOutput derives the output variable from the script's return
 * value. SearchForText checks the script first and then the target name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Framework.Search;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class ScriptTaskConfiguration : IStepConfiguration
    {
        private string script;
        private string target;

        [NonSerialized]
        private WorkflowVariableCollection cachedOutputVariables;

        public string Script
        {
            get
            {
                return script;
            }
            set
            {
                script = value;
                // Clear the cached output so that the next GetOutput call evaluates the changed
                // script.
                CachedOutputVariables = null;
            }
        }

        public string TargetVariableName
        {
            get
            {
                return target;
            }
            set
            {
                target = value;
                CachedOutputVariables = null;
            }
        }

        [XmlIgnore]
        public WorkflowVariableCollection CachedOutputVariables
        {
            get
            {
                return cachedOutputVariables;
            }
            set
            {
                cachedOutputVariables = value;
            }
        }

        public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider, IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
        {
            // An invalid name does not stop the check; the script's own problems are still
            // reported after this blocker.
            if (!ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.IsValidVariableName(TargetVariableName, false))
            {
                yield return WorkflowProblem.Blocker("Variable name is not valid", step);
            }

            // A null script is analysed as empty text under the latest script context version.
            FlowScriptProgram program = new FlowScriptProgram(this.Script ?? String.Empty, new FlowScriptContext(FlowScriptContext.LatestVersion));
            await foreach (var problem in TemplateStringAnalysis.FindProgramProblems(program, variableSpace, step))
            {
                yield return problem;
            }
        }

        public async ValueTask<WorkflowVariableCollection> GetOutput(ImageItem step, IVariableSpace variableSpace, IConnectorProvider connectorProvider)
        {
            // Return the cached collection when there is one. Only a successful, named result is
            // ever stored, so empty results are computed again on every call.
            WorkflowVariableCollection result = CachedOutputVariables;
            if (result != null)
            {
                return result;
            }

            FlowScriptProgram program = new FlowScriptProgram(this.Script ?? String.Empty, new FlowScriptContext(FlowScriptContext.LatestVersion));
            WorkflowVariable outputVariable = await program.TryGetReturnValueOrNull(variableSpace);
            // A variable is produced only when the script yields a return value and the target
            // name passes WorkflowVariable.IsValidName.
            if (outputVariable != null && WorkflowVariable.IsValidName(this.TargetVariableName))
            {
                // Clone the variable and give it the configured name.
                return CachedOutputVariables = new WorkflowVariableCollection(outputVariable.CloneAndRename(this.TargetVariableName));
            }
            else
            {
                // This result is not cached, so a later call tries again with whatever variable
                // space it is given.
                return WorkflowVariableCollection.Empty();
            }
        }

        public bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // The script is searched first; when it matches, the target name is not searched.
            if (DesignerWorkflowSearch.TryMatchScript(this.Script ?? string.Empty, searchTerm, out matchingText))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(this.TargetVariableName, searchTerm, true, out matchingText))
            {
                return true;
            }

            // Makes the out value null when neither field matched.
            matchingText = null;
            return false;
        }
    }
}
