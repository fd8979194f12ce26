using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>An arrow of a compiled workflow: the step it leads to.</summary>
    [Serializable]
    public class Connection
    {
        public Connection(WorkflowStep target)
        {
            Target = target;
        }

        public WorkflowStep Target { get; private set; }

        public static Connection To(WorkflowStep target) => new Connection(target);

        /// <summary>Puts <paramref name="step"/> between this arrow and its target: the arrow leads to the step, the step to the old target.</summary>
        public void Insert(SingleConnectionStep step)
        {
            var target = Target;
            Target = step;
            step.Connection = new Connection(target);
        }

        internal void Retarget(WorkflowStep target) => Target = target;

        public override string ToString() => "-> " + Target;
    }

    /// <summary>A step of a compiled workflow.</summary>
    [Serializable]
    public abstract class WorkflowStep : WorkflowPart
    {
        private readonly List<DataNode> dataNodes;

        protected WorkflowStep(Workflow workflow, IEnumerable<DataNode> dataNodes)
        {
            Workflow = workflow ?? throw new ArgumentNullException(nameof(workflow));
            this.dataNodes = (dataNodes ?? Enumerable.Empty<DataNode>()).ToList();
            Lane = workflow.DefaultLane;
            workflow.Register(this);
        }

        public Workflow Workflow { get; }

        public Lane Lane { get; set; }

        /// <summary>The label of the canvas item the step was compiled from.</summary>
        public string DesignerLabel { get; set; }

        /// <summary>The steps that run before this one to supply its data.</summary>
        public IEnumerable<DataNode> DataNodes => dataNodes;

        /// <summary>True when the variables of earlier steps are no longer visible after this step.</summary>
        public virtual bool ClearsVariableHistory => false;

        /// <summary>True when this step enters or leaves a variable scope (an included workflow).</summary>
        public virtual bool ScopeChange => false;

        /// <summary>True when the user can go back past this step.</summary>
        public virtual bool IsReversible => true;

        public abstract IEnumerable<Connection> AllConnections { get; }

        public IEnumerable<WorkflowStep> ConnectedSteps => AllConnections.Select(c => c.Target).Where(t => t != null);

        public bool HasConnections => AllConnections.Any(c => c.Target != null);

        public abstract void Disconnect(Connection connection);

        public abstract IEnumerable<string> GetNamesOfUsedVariables();

        /// <summary>Makes <paramref name="replacement"/> take this step's place: every arrow to this step leads to it; this step leaves the workflow.</summary>
        public void Replace(WorkflowStep replacement)
        {
            foreach (var step in Workflow.AllSteps.ToList())
            {
                foreach (var connection in step.AllConnections.Where(c => c.Target == this))
                {
                    connection.Retarget(replacement);
                }
            }
            replacement.Lane = Lane;
            Workflow.Unregister(this);
        }

        protected abstract Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext);

        /// <summary>Runs the data nodes of the step into <paramref name="trinkets"/>, then makes the instance that runs the step.</summary>
        public async Task<WorkflowStepInstance> Instantiate(IMutableTrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            if (dataNodes.Count > 0)
            {
                await (runtimeContext.DataNodeExecutor ?? new DataNodeExecutor()).Execute(dataNodes, trinkets, runtimeContext).ConfigureAwait(false);
            }
            return await CreateInstance(trinkets, runtimeContext).ConfigureAwait(false);
        }

        public override string ToString() => GetType().Name + (string.IsNullOrEmpty(DesignerLabel) ? string.Empty : " '" + DesignerLabel + "'");
    }

    /// <summary>A step with at most one way on.</summary>
    [Serializable]
    public abstract class SingleConnectionStep : WorkflowStep
    {
        protected SingleConnectionStep(Workflow workflow, IEnumerable<DataNode> dataNodes) : base(workflow, dataNodes)
        {
        }

        public Connection Connection { get; set; }

        /// <summary>True when the arrow comes from an included workflow.</summary>
        public bool IsIncludedConnection { get; private set; }

        public override IEnumerable<Connection> AllConnections => Connection == null ? Enumerable.Empty<Connection>() : new[] { Connection };

        public void Connect(WorkflowStep target, bool isIncluded)
        {
            Connection = new Connection(target);
            IsIncludedConnection = isIncluded;
        }

        public override void Disconnect(Connection connection)
        {
            if (connection == null || connection != Connection)
            {
                throw new ProgrammerSanityException("Non-existent connection");
            }
            Connection = null;
        }

        /// <summary>The next step, or null at the end of the workflow.</summary>
        public WorkflowStep Next => Connection?.Target;
    }

    /// <summary>A step made to supply data to another step, run before it.</summary>
    [Serializable]
    public class DataNode
    {
        public DataNode(SingleConnectionStep step)
        {
            Step = step;
        }

        public SingleConnectionStep Step { get; }
    }

    /// <summary>Runs the data nodes of a step.</summary>
    public interface IDataNodeExecutor
    {
        Task Execute(IEnumerable<DataNode> dataNodes, IMutableTrinketSpace trinkets, IExecutionContext runtimeContext);
    }

    /// <summary>Runs data nodes one after the other, each with its own data nodes first, writing into the step's trinkets.</summary>
    public class DataNodeExecutor : IDataNodeExecutor
    {
        public async Task Execute(IEnumerable<DataNode> dataNodes, IMutableTrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            foreach (var node in dataNodes)
            {
                var instance = await node.Step.Instantiate(trinkets, runtimeContext).ConfigureAwait(false);
                await instance.Execute(trinkets, runtimeContext, System.Threading.CancellationToken.None).ConfigureAwait(false);
            }
        }
    }

    /// <summary>The first and last step of a compiled piece of a workflow.</summary>
    public class Subgraph
    {
        public Subgraph(WorkflowStep step) : this(step, step)
        {
        }

        public Subgraph(WorkflowStep first, WorkflowStep last)
        {
            First = first;
            Last = last;
        }

        public WorkflowStep First { get; }

        public WorkflowStep Last { get; }
    }
}
