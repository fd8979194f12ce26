/*
 * Builds a FetchXML query string from a task config by string concatenation: the entity, its
 * requested attributes, one filter block and the sort orders. Conditions are split by their
 * NextConditionOperator into an outer and-filter with an optional nested or-filter. Each condition
 * operator is mapped to its FetchXML name, and condition values are XML-escaped before insertion.
 */
using System;
using System.Linq;
using System.Security;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

namespace ElbeRix.Flow.Connector.Dynamics.CRM.Execute {
    class CrmQueryRequestTranslator {
        public static string TranslateTaskConfigToFetchXml(CrmTaskConfig taskConfig) {
            // The and-filter is always emitted, even when it is empty, because GetFilters wraps it
            // unconditionally; the orders follow the filter inside the entity element.
            return $@"<fetch distinct=""false"" mapping=""logical"">
                                    <entity name=""{taskConfig.EntityName}"">
                                     {GetAttributes(taskConfig)}{GetFilters(taskConfig)}{GetOrders(taskConfig)}
                                    </entity>
                                   </fetch>";
        }

        static string GetAttributes(CrmTaskConfig taskConfig) {
            // Produces one self-closing attribute element per configured attribute; an empty list
            // yields an empty string.
            return taskConfig.OparationAttributes.Aggregate(string.Empty, (text, attribute) => text + $"<attribute name=\"{attribute.Name}\" />");
        }

        static string GetOrders(CrmTaskConfig taskConfig) {
            var fetchOrders = string.Empty;
            foreach (var order in taskConfig.OperationOrders) {
                // FetchXML gives the direction as a descending flag, so every order type other
                // than Descending becomes false.
                var descending = order.Type == CrmService.OrderType.Descending ? "true" : "false";
                fetchOrders += $"<order attribute=\"{order.AttributeName}\" descending=\"{descending}\" />";
            }
            return fetchOrders;
        }

        static string GetFilters(CrmTaskConfig taskConfig) {
            // Example: conditions A (And), B (Or) and C (Or) give an and-filter holding A,
            // followed by a nested or-filter holding B and C. With no conditions at all, the
            // result is an empty and-filter.
            return taskConfig.OperationConditions.Where(c => c.NextConditionOperator == CrmService.LogicalOperator.And).ToList().Aggregate("<filter type=\"and\">",
                    (current, condition) => current + GetFilterCondition(condition))
                    + GetFiltersWithOr(taskConfig) + "</filter>";
        }

        static string GetFiltersWithOr(CrmTaskConfig taskConfig) {
            var orOperators = taskConfig.OperationConditions.Where(c => c.NextConditionOperator == CrmService.LogicalOperator.Or).ToList();
            // Returning nothing here keeps an empty or-filter out of the query.
            if (!orOperators.Any()) {
                return string.Empty;
            }
            return orOperators.Aggregate("<filter type=\"or\">", (current, condition) => current + GetFilterCondition(condition)) + "</filter>";
        }

        static string GetFilterCondition(CrmConditionExpression condition) {
            var value = string.Empty;
            // Null and NotNull take no value attribute. For every other operator, a missing or
            // null CurrentValue still produces an empty value attribute. Otherwise the value goes
            // through Convert.ToString and then SecurityElement.Escape.
            if (condition.ConditionOperator != CrmService.ConditionOperator.Null && condition.ConditionOperator != CrmService.ConditionOperator.NotNull) {
                var o = condition.CurrentValue == null || condition.CurrentValue.IsNull ? string.Empty : condition.CurrentValue.GetObjectValue();
                value = $" value=\"{SecurityElement.Escape(Convert.ToString(o))}\" ";
            }
            return $"<condition attribute=\"{condition.AttributeName}\" operator=\"{TranslateOperator(condition.ConditionOperator)}\" {value} />";
        }

        static string TranslateOperator(CrmService.ConditionOperator conditionOperator) {
            switch (conditionOperator) {
                case CrmService.ConditionOperator.Equal:
                    return "eq";
                case CrmService.ConditionOperator.NotEqual:
                    return "ne";
                case CrmService.ConditionOperator.GreaterThan:
                    return "gt";
                case CrmService.ConditionOperator.LessThan:
                    return "lt";
                case CrmService.ConditionOperator.GreaterEqual:
                    return "ge";
                case CrmService.ConditionOperator.LessEqual:
                    return "le";
                case CrmService.ConditionOperator.Like:
                    return "like";
                case CrmService.ConditionOperator.NotLike:
                    return "not-like";
                case CrmService.ConditionOperator.Null:
                    return "null";
                case CrmService.ConditionOperator.NotNull:
                    return "not-null";
                default:
                    // Any other operator throws, so the whole fetch string fails to build.
                    throw new NotSupportedException($"Can not translate operator {conditionOperator}");
            }
        }
    }
}
