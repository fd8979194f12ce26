using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// One parsed connector step: analysed by the Studio, executed by the server.
    /// </summary>
    public interface IFlowConnectorTask
    {
        /// <summary>
        /// The names of these templates are the keys Execute later receives in input.
        /// </summary>
        Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace);

        WorkflowVariable GetOutputVariable(string targetName);

        IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace);

        bool IsReversible { get; }

        string DesignerDescription { get; }

        bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch);

        /// <summary>
        /// May return null; the database task returns null to declare no requirements.
        /// </summary>
        IAuthorizationRequirements GetTaskAuthorizationRequirements(IAuthorizationConfiguration configuration = null);

        /// <summary>
        /// In the database task, input holds the values of the parameter templates, such as
        /// "runAs". The result is one Trinket: a table, a record or a simple value.
        /// </summary>
        Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password,
                              IEnumerable<ITaskAuthorization> taskAuthorization, ITreasurer treasurer, IPackingKit packingKit,
                              ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement);
    }
}
