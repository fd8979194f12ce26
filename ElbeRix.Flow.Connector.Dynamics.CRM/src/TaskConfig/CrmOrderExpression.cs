/*
 * Names one attribute to sort query results by, with its OrderType.
 */
namespace ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig {
    using CrmService;

    public class CrmOrderExpression {
        public string AttributeName { get; set; }
        public OrderType Type { get; set; }
    }
}
