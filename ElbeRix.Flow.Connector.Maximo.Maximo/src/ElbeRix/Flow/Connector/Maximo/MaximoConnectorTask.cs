/*
 * Adapts a MaximoCommand to the engine's task interface. Parameter templates, configuration error
 * checks and search all work on the command's parameter values wrapped as TemplateString objects,
 * using helpers inherited from FlowConnectorTask. The output variable, reversibility and execution
 * are passed straight to the command.
 */
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.Maximo
{
   internal class MaximoConnectorTask : FlowConnectorTask, IFlowConnectorTask
   {
      private readonly MaximoCommand command;

      public MaximoConnectorTask(MaximoCommand command)
         : base()
      {
         this.command = command;
      }

      public MaximoCommand Command => command;

      public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
      {
         return GetParameterTemplates(command.Parameters.Select(p => new Engine.Text.TemplateString(p.Value)), variableSpace);
      }

      WorkflowVariable IFlowConnectorTask.GetOutputVariable(string targetName)
      {
         return this.command.GetOutput(targetName);
      }

      public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
      {
         return FindErrors(this.command.Parameters.Select(p => new Engine.Text.TemplateString(p.Value)), variableSpace);
      }

      public bool IsReversible => this.command.IsReversible;

      /// <summary>
      /// Task authorization and the table factory are not forwarded; the command receives only the
      /// input, credentials, treasurer, packing kit and time measurement.
      /// </summary>
      public Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorization,
         ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
      {
         return this.command.Execute(input, userName, password, treasurer, packingKit, timeMeasurement);
      }

      public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
      {
         return TrySearch(command.Parameters.Select(p => new Engine.Text.TemplateString(p.Value)), searchCondition, out searchMatch);
      }
   }
}
