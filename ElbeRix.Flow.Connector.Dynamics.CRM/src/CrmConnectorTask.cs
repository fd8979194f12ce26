/*
 * Runs one configured CRM operation and returns its result as a table. Execute copies the stored
 * configuration and resolves each attribute value and condition value that is a script against the
 * input values. It then passes the copy to CrmExecutor, together with the connector's connection
 * parameters for this user. The DataTable that comes back is read through a data reader into a
 * treasure-backed table. Template discovery, error finding and search all inspect the script
 * values of the stored configuration.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.Dynamics.CRM.Execute;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.TaskConfig;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Connector.Dynamics.CRM
{
    /// <summary>
    /// Runs one CRM operation: script values of attributes and conditions are resolved first, the
    /// result (records, picklist options or the create/update/delete result) becomes a table.
    /// </summary>
    internal class CrmConnectorTask : FlowConnectorTask, IFlowConnectorTask
    {
        private readonly CrmTaskConfig taskConfig;
        private readonly CrmConnector connector;

        public CrmConnectorTask(CrmTaskConfig taskConfig, CrmConnector connector)
        {
            this.taskConfig = taskConfig;
            this.connector = connector;
        }

        /// <summary>
        /// Recomputed on each access; each script value becomes one TemplateString, which the
        /// parameter, error and search helpers inspect.
        /// </summary>
        private IEnumerable<TemplateString> Templates => taskConfig.GetScriptValues().Select(s => new TemplateString(s));

        /// <summary>
        /// Only the three read operations count as reversible; every other operation does not.
        /// </summary>
        public bool IsReversible => taskConfig.Operation == CrmOperation.Query || taskConfig.Operation == CrmOperation.SingleRecordQuery || taskConfig.Operation == CrmOperation.PickList;

        public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace) => GetParameterTemplates(Templates, variableSpace);

        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace) => FindErrors(Templates, variableSpace);

        public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch) => TrySearch(Templates, searchCondition, out searchMatch);

        /// <summary>
        /// The columns come from the configuration's ResponseColumns, independent of the DataTable
        /// that a run produces.
        /// </summary>
        public WorkflowVariable GetOutputVariable(string targetName) => new TableVariable(targetName, taskConfig.ResponseColumns());

        public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorization,
            ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
        {
            using (timeMeasurement.Spawn("CRM_CONNECTOR_TASK_EXECUTE"))
            {
                var trinkets = TrinketDictionary.FromReadOnlyDictionary(input);
                // The stored config keeps its scripts; the run works on a copy with resolved values.
                var resolved = new CrmTaskConfig
                {
                    Operation = taskConfig.Operation,
                    EntityName = taskConfig.EntityName,
                    OperationOrders = taskConfig.OperationOrders,
                };
                // Attributes are resolved one after another, in configuration order. Name and
                // types are copied as they are, and only Value is resolved.
                foreach (var attribute in taskConfig.OparationAttributes)
                {
                    resolved.OparationAttributes.Add(new CrmAttributeInfo
                    {
                        Name = attribute.Name,
                        CrmType = attribute.CrmType,
                        CrmReferenceType = attribute.CrmReferenceType,
                        Value = await Resolve(attribute.Value, trinkets),
                    });
                }
                // Conditions are copied the same way: the operator and the operator linking to the
                // next condition are kept, and only CurrentValue is resolved.
                foreach (var condition in taskConfig.OperationConditions)
                {
                    resolved.OperationConditions.Add(new CrmConditionExpression
                    {
                        AttributeName = condition.AttributeName,
                        ConditionOperator = condition.ConditionOperator,
                        NextConditionOperator = condition.NextConditionOperator,
                        CurrentValue = await Resolve(condition.CurrentValue, trinkets),
                    });
                }

                // Runs under the configured account, or under the caller's userName and password
                // when the connector has none configured.
                var table = new CrmExecutor(connector.GetConnectionParameters(userName, password)).ExecuteOperation(resolved);
                var columnNames = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
                // The reader is disposed only after the provider has consumed it, because the
                // await completes inside this using block.
                using (var reader = new DataTableTrinketReader(table.CreateDataReader(), columnNames))
                {
                    return new TableTrinket(await TreasureTableTrinketDataProvider.FromReader(reader, columnNames, treasurer, packingKit));
                }
            }
        }

        private static async Task<TypeOrScriptValue> Resolve(TypeOrScriptValue value, ITrinketSpace trinkets)
        {
            // Null and literal values are returned as the same instance, unchanged.
            if (value == null || !value.IsScriptValue)
            {
                return value;
            }
            var result = new TypeOrScriptValue();
            // A null or empty script yields null without any rendering; otherwise the script is
            // rendered as a template against the input. The result goes into a new value, so the
            // stored configuration's value stays unchanged.
            result.Set(string.IsNullOrEmpty(value.Script) ? null : await new TemplateString(value.Script).ResolveToString(trinkets), false);
            return result;
        }
    }
}
