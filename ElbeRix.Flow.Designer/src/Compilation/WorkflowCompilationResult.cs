using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Designer.Compilation
{
    /// <summary>
    /// What compiling a canvas gives: the engine workflow, its connector tasks and connector
    /// instances, which canvas item each step came from (both ways), and the results of the
    /// subworkflows and included workflows compiled with it.
    /// </summary>
    public class WorkflowCompilationResult
    {
        private readonly Dictionary<ImageItem, List<WorkflowStep>> sourceMappings = new Dictionary<ImageItem, List<WorkflowStep>>();
        private readonly Dictionary<WorkflowStep, ImageItem> reverseSourceMappings = new Dictionary<WorkflowStep, ImageItem>();
        private readonly List<ImageItem> compiledImageItems = new List<ImageItem>();
        private readonly Dictionary<ImageItem, WorkflowCompilationResult> subResultsMapping = new Dictionary<ImageItem, WorkflowCompilationResult>();
        private readonly Dictionary<ImageItem, WorkflowCompilationResult> includedMappings = new Dictionary<ImageItem, WorkflowCompilationResult>();

        public WorkflowCompilationResult(Executable workflow, ConnectorTaskCollection connectorTasks, IEnumerable<string> returnVariableNames)
        {
            Workflow = (Workflow)workflow;
            ConnectorTasks = connectorTasks ?? new ConnectorTaskCollection();
            ReturnVariableNames = (returnVariableNames ?? Enumerable.Empty<string>()).ToList();
        }

        public Workflow Workflow { get; }

        public ConnectorTaskCollection ConnectorTasks { get; }

        /// <summary>The variables the workflow hands back to its caller.</summary>
        public IEnumerable<string> ReturnVariableNames { get; }

        /// <summary>The connector instances the steps use at run time.</summary>
        public ConnectorInstanceCollection RunTimeConnectorInstances { get; } = new ConnectorInstanceCollection();

        /// <summary>The connector instances the seed workflow (which fills an offline lane's data) uses.</summary>
        public ConnectorInstanceCollection SeedConnectorInstances { get; } = new ConnectorInstanceCollection();

        public Guid? SeedWorkflowVersion { get; set; }

        public string SeedKeyName { get; set; }

        /// <summary>The subworkflow version this result was compiled for, when it is a subworkflow's.</summary>
        public Guid? SubworkflowId { get; set; }

        /// <summary>The canvas items that became steps, in compilation order.</summary>
        public IEnumerable<ImageItem> CompiledImageItems => compiledImageItems;

        /// <summary>The step items the compiled workflow refers to.</summary>
        public IEnumerable<ImageItem> ReferencedStepNodes => compiledImageItems;

        /// <summary>The workflows called through parameterised subworkflow steps, by version.</summary>
        public IReadOnlyDictionary<Guid, WorkflowCompilationResult> Subworkflows { get; } = new Dictionary<Guid, WorkflowCompilationResult>();

        /// <summary>The analysed signature of the workflow, when it is called as a subworkflow.</summary>
        public Analysis.FlowAnalysisModel AnalyzedWorkflow { get; set; }

        public IEnumerable<WorkflowCompilationResult> SubResults => subResultsMapping.Values;

        public IReadOnlyDictionary<ImageItem, WorkflowCompilationResult> SubResultsMapping => subResultsMapping;

        /// <summary>The included workflows, by the item that includes them.</summary>
        public IReadOnlyDictionary<ImageItem, WorkflowCompilationResult> IncludedMappings => includedMappings;

        public IEnumerable<WorkflowCompilationResult> IncludedResults => includedMappings.Values;

        public void AddSourceMapping(ImageItem item, WorkflowStep step)
        {
            if (!sourceMappings.TryGetValue(item, out var steps))
            {
                sourceMappings[item] = steps = new List<WorkflowStep>();
                compiledImageItems.Add(item);
            }
            if (step == null)
                return;
            steps.Add(step);
            reverseSourceMappings[step] = item;
        }

        /// <summary>The steps the item became (none for an item that was not compiled).</summary>
        public IEnumerable<WorkflowStep> GetSourceMappings(ImageItem item) =>
            item != null && sourceMappings.TryGetValue(item, out var steps) ? steps : Enumerable.Empty<WorkflowStep>();

        /// <summary>The item the step came from; for a step of an included workflow, the item that includes it.</summary>
        public ImageItem GetReverseSourceMappingOrNull(WorkflowStep step)
        {
            if (step == null)
                return null;
            if (reverseSourceMappings.TryGetValue(step, out var item))
                return item;
            return includedMappings.FirstOrDefault(kvp => kvp.Value.GetReverseSourceMappingOrNull(step) != null).Key;
        }

        public void AddSubWorkflowCompilationResult(ImageItem item, WorkflowCompilationResult subResult) => subResultsMapping[item] = subResult;

        /// <summary>
        /// Records an included workflow. At run time (not <paramref name="analysis"/>) its steps were
        /// compiled into this workflow, so its connector tasks and instances become this
        /// workflow's; for analysis it stays a workflow of its own. The parallelity and debugger
        /// flags were already applied when the included workflow was compiled.
        /// </summary>
        public void IncludeWorkflowCompilationResult(ImageItem item, WorkflowCompilationResult included, bool analysis, int parallelity, bool debugger)
        {
            includedMappings[item] = included;
            if (analysis)
                return;
            ConnectorTasks.Include(included.ConnectorTasks);
            RunTimeConnectorInstances.Include(included.RunTimeConnectorInstances);
        }
    }

    /// <summary>Connector instances by name, each once.</summary>
    public class ConnectorInstanceCollection
    {
        private readonly Dictionary<string, SharedConnectorInstance> instances = new Dictionary<string, SharedConnectorInstance>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds the instance unless one of that name is there; an instance without a name is left out.</summary>
        public void AddConnectorInstance(string instanceName, string connectorTypeName, Guid? instanceId)
        {
            if (string.IsNullOrEmpty(instanceName) || instances.ContainsKey(instanceName))
                return;
            instances[instanceName] = new SharedConnectorInstance { InstanceName = instanceName, InstanceId = instanceId ?? Guid.Empty };
        }

        public void Include(ConnectorInstanceCollection other)
        {
            if (other == null)
                return;
            foreach (var instance in other.instances.Values)
            {
                if (!instances.ContainsKey(instance.InstanceName))
                    instances[instance.InstanceName] = instance;
            }
        }

        public IEnumerable<SharedConnectorInstance> GetInstances() => instances.Values.ToList();
    }
}
