/*
 * A workflow step that exists only for analysis. It keeps its outgoing connections in its own
 * list, has no data nodes and reports no used variables. Creating a runtime instance of it always
 * throws.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Analysis
{
    using System.Linq;
    using System.Threading.Tasks;
    using ElbeRix.Flow.Engine.Context;
    using ElbeRix.Flow.Engine.Runtime;
    using ElbeRix.Framework;

    class AnalysisStep : WorkflowStep
	{
		
		public List<AnalysisStepConnection> Connections { get; } = new List<AnalysisStepConnection>();

		/// <summary>
		/// The base gets an empty data node sequence. The history flag defaults to false unless
		/// AnalysisEndStep or a caller passes true.
		/// </summary>
		public AnalysisStep(Workflow workflow, bool clearHistory = false) : base(workflow, Enumerable.Empty<DataNode>())
		{
			this.ClearsVariableHistory = clearHistory;
		}

		public override bool ClearsVariableHistory { get; }

		public override void Disconnect(Connection connection)
		{
			// A connection of another type becomes null through the "as" cast, so Remove finds
			// nothing. It then throws the same way as for a connection that is not in the list.
			if (!this.Connections.Remove(connection as AnalysisStepConnection))
			{
				throw new ProgrammerSanityException("Non-existent connection");
			}
		}
		
		/// <summary>
		/// Exposes the same list that Disconnect edits, so removals show up here at once.
		/// </summary>
		public override IEnumerable<Connection> AllConnections => this.Connections;
		
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			yield break;
		}

		protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			// Analysis steps model graph shape only and are never executed.
			throw new ProgrammerSanityException("You are not supposed to create instances of these.");
		}
	}
}
