using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>A part of a compiled workflow with an identity of its own.</summary>
    [Serializable]
    public abstract class WorkflowPart
    {
        public Guid Identity { get; protected set; } = Guid.NewGuid();
    }

    /// <summary>Something that can be run: a workflow with its identity and version.</summary>
    [Serializable]
    public abstract class Executable : WorkflowPart
    {
        public Guid? Version { get; protected set; }
    }

    /// <summary>A language a workflow is written in (the host's language records implement it).</summary>
    public interface IWorkflowLanguage
    {
        string Code { get; }
    }

    /// <summary>How a swimlane runs: online on the server or offline on a device.</summary>
    public enum LaneMode
    {
        Online,
        OfflineDesignTime,
        OfflineRuntimeWithSeeds,
        OfflineRuntimeGlobal,
        /// <summary>Runs offline on the client (older name).</summary>
        Client = OfflineRuntimeGlobal,
        /// <summary>Runs offline in a package on the device (older name).</summary>
        PackageExecutor = OfflineDesignTime
    }

    /// <summary>A dataset an offline lane takes along: the suitcase workflow version and the record it fills.</summary>
    [Serializable]
    public class OfflineDataset
    {
        public OfflineDataset(string outputRecord, Guid versionIdentifier)
        {
            OutputRecord = outputRecord;
            VersionIdentifier = versionIdentifier;
        }

        public string OutputRecord { get; }

        public Guid VersionIdentifier { get; }
    }

    /// <summary>A swimlane of a compiled workflow.</summary>
    [Serializable]
    public class Lane
    {
        private readonly List<OfflineDataset> offlineDatasets = new List<OfflineDataset>();

        public Lane(LaneMode mode) : this(mode, Guid.NewGuid())
        {
        }

        public Lane(LaneMode mode, Guid identity)
        {
            Mode = mode;
            Identity = identity;
        }

        public LaneMode Mode { get; }

        public Guid Identity { get; }

        public IEnumerable<OfflineDataset> OfflineDatasets => offlineDatasets;

        /// <summary>The workflow the lane belongs to.</summary>
        public Workflow Workflow { get; internal set; }

        public bool CanRunOffline => Mode != LaneMode.Online;

        /// <summary>True for an online lane no user works in (every step in it is run by the server).</summary>
        public bool IsMachineLane => Mode == LaneMode.Online && Workflow != null && !Workflow.AllSteps.Any(s => s.Lane == this && s is UserStep);

        public void AddOfflineDataset(OfflineDataset dataset) => offlineDatasets.Add(dataset);
    }

    /// <summary>A public property of a workflow: a name and the variable it shows.</summary>
    [Serializable]
    public class PublicPropertyTemplate
    {
        public PublicPropertyTemplate(string name, VariableUsage source)
        {
            Name = name;
            Source = source;
        }

        public string Name { get; }

        public VariableUsage Source { get; }
    }

    /// <summary>
    /// A compiled workflow: its lanes, steps, entry points and the workflows embedded in it
    /// (subworkflows, seed workflows).
    /// </summary>
    [Serializable]
    public class Workflow : Executable
    {
        private readonly List<Lane> lanes = new List<Lane>();
        private readonly List<WorkflowStep> steps = new List<WorkflowStep>();
        private readonly List<WorkflowEntryPoint> entryPoints = new List<WorkflowEntryPoint>();
        private readonly List<Workflow> embeddedWorkflows = new List<Workflow>();
        private List<PublicPropertyTemplate> publicProperties = new List<PublicPropertyTemplate>();

        /// <summary>An outermost (published) workflow: it is its own main workflow, under whose identity the server keeps its header.</summary>
        public Workflow(string applicationName, bool preventUserGoBack, bool preventUserToPause, IEnumerable<IWorkflowLanguage> languages, Guid identity, Guid version, IEnumerable<Lane> lanes)
            : this(identity, version, identity, version, lanes)
        {
            WorkflowName = applicationName ?? string.Empty;
            PreventUserGoBack = preventUserGoBack;
            PreventUserToPause = preventUserToPause;
            Languages = languages?.Select(l => l.Code).ToList();
        }

        private Workflow(Guid identity, Guid version, Guid mainIdentity, Guid mainVersion, IEnumerable<Lane> lanes)
        {
            Identity = identity;
            base.Version = version;
            MainIdentity = mainIdentity;
            MainVersion = mainVersion;
            this.lanes.AddRange(lanes ?? Enumerable.Empty<Lane>());
            if (this.lanes.Count == 0)
            {
                this.lanes.Add(new Lane(LaneMode.Online));
            }
            this.lanes.ForEach(l => l.Workflow = l.Workflow ?? this);
        }

        public static Workflow Create(Guid identity, Guid version, IEnumerable<Lane> lanes) => new Workflow(identity, version, Guid.Empty, Guid.Empty, lanes);

        public static Workflow Create(Guid identity, Guid version, Guid mainIdentity, Guid mainVersion, IEnumerable<Lane> lanes) =>
            new Workflow(identity, version, mainIdentity, mainVersion, lanes);

        public new Guid Version => base.Version ?? Guid.Empty;

        /// <summary>The identity of the outermost workflow this one is embedded in (its own for an outermost one made by the public constructor; Guid.Empty from Create without it).</summary>
        public Guid MainIdentity { get; }

        public Guid MainVersion { get; }

        public string WorkflowName { get; set; } = string.Empty;

        public bool PreventUserGoBack { get; set; }

        public bool PreventUserToPause { get; set; }

        /// <summary>The codes of the languages of the workflow, or null when none were given.</summary>
        public List<string> Languages { get; }

        /// <summary>The variable types known everywhere in the workflow (as the designer caches them).</summary>
        public IEnumerable<ComplexVariable> GlobalTypeSpace { get; set; }

        public IEnumerable<PublicPropertyTemplate> PublicProperties
        {
            get => publicProperties;
            set => publicProperties = (value ?? Enumerable.Empty<PublicPropertyTemplate>()).ToList();
        }

        public IEnumerable<Lane> Lanes => lanes;

        public Lane DefaultLane => lanes[0];

        public IEnumerable<WorkflowStep> AllSteps => steps;

        public IEnumerable<WorkflowEntryPoint> EntryPoints => entryPoints;

        public IEnumerable<Workflow> EmbeddedWorkflows => embeddedWorkflows;

        /// <summary>A workflow with handovers runs through several hands and needs a process.</summary>
        public bool IsMultiUser => steps.OfType<HandoverStep>().Any();

        public Lane FindLane(Guid identity) =>
            lanes.FirstOrDefault(l => l.Identity == identity) ?? throw new ProgrammerSanityException("No lane " + identity + " in workflow " + WorkflowName);

        public WorkflowEntryPoint AddEntryPoint(WorkflowEntryPoint entryPoint)
        {
            if (!entryPoints.Contains(entryPoint))
            {
                entryPoints.Add(entryPoint);
            }
            return entryPoint;
        }

        public void EmbedWorkflow(Workflow workflow)
        {
            if (workflow != null && workflow != this && !embeddedWorkflows.Contains(workflow))
            {
                embeddedWorkflows.Add(workflow);
            }
        }

        /// <summary>The workflow of this version: this one or one embedded in it (at any depth), or null.</summary>
        public Workflow FindWorkflowOrNull(Guid version) =>
            Version == version ? this : embeddedWorkflows.Select(w => w.FindWorkflowOrNull(version)).FirstOrDefault(w => w != null);

        internal void Register(WorkflowStep step) => steps.Add(step);

        internal void Unregister(WorkflowStep step) => steps.Remove(step);

        /// <summary>The values of the public properties for the variables of <paramref name="trinkets"/> (a property whose variable is missing is left out).</summary>
        public async ValueTask<ITrinketSpace> ResolvePublicProperties(ITrinketSpace trinkets)
        {
            var result = new TrinketDictionary();
            foreach (var property in publicProperties)
            {
                if (property.Source != null && trinkets.Contains(property.Source.RootName))
                {
                    result[property.Name] = await property.Source.ResolveTrinket(trinkets).ConfigureAwait(false);
                }
            }
            return result;
        }

        public override string ToString() => WorkflowName + " (" + Version + ")";
    }

    /// <summary>The kind of client a workflow runs on.</summary>
    public enum WorkflowClientTypes
    {
        Unknown,
        Web,
        Portal,
        Designer,
        Native,
        ServerBackground
    }

    /// <summary>The size class of the client a workflow runs on.</summary>
    public enum WorkflowClientSizes
    {
        NativeDevice,
        Phone,
        Tablet,
        Desktop
    }
}
