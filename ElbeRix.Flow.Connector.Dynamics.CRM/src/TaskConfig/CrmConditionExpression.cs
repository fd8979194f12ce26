/*
 * Describes one filter test, an attribute, operator and value, plus the logical operator joining
 * it to the next condition.
 */
namespace ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig
{
	using Connector.Util;
	using CrmService;

	public class CrmConditionExpression
    {
		public string AttributeName { get; set; }
		public ConditionOperator ConditionOperator { get; set; }
		public TypeOrScriptValue CurrentValue { get; set; }
		public LogicalOperator NextConditionOperator { get; set; }
    }
}
