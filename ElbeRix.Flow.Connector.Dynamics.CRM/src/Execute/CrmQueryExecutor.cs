/*
 * Runs a configured CRM query by turning the task config into FetchXML, executing it through the
 * CRM service and translating the XML result into a DataTable. RunObjectQuery and
 * GetConditionsGroup build the same kind of query as a QueryExpression instead, splitting
 * conditions into an AND group with a nested OR group.
 */
using System.Data;
using System.Linq;
using ElbeRix.Flow.Connector.Dynamics.CRM.CrmService;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

namespace ElbeRix.Flow.Connector.Dynamics.CRM.Execute {
    class CrmQueryExecutor {
        public static DataTable ExecuteQuery(CrmService.CrmService crmService, CrmTaskConfig taskConfig) {
            // Building the request and reading the response are handled by the two translator
            // classes; this method only joins them around one Execute call.
            var fetchXml = CrmQueryRequestTranslator.TranslateTaskConfigToFetchXml(taskConfig);
            var fetchRequestRequest = new ExecuteFetchRequest { FetchXml = fetchXml };
            var fetchResponse = (ExecuteFetchResponse)crmService.Execute(fetchRequestRequest);
            return CrmQueryResponseTranslator.TranslateFetchResponseToDataTable(fetchResponse, taskConfig);
        }

        static DataTable RunObjectQuery(CrmService.CrmService crmService, CrmTaskConfig taskConfig) {
            var columnSet = new ColumnSet { Attributes = (from a in taskConfig.OparationAttributes select a.Name).ToArray() };

            // Conditions are grouped by their own NextConditionOperator, not by their order. Every
            // Or condition goes into this nested OR filter, and every And condition goes into the
            // outer AND filter.
            var sharedActivitiesConditionExpression2 = new FilterExpression {
                FilterOperator = LogicalOperator.Or,
                Conditions = GetConditionsGroup(taskConfig, LogicalOperator.Or)
            };


            var filter = new FilterExpression {
                FilterOperator = LogicalOperator.And,
                Conditions = GetConditionsGroup(taskConfig, LogicalOperator.And),
                Filters = new[] { sharedActivitiesConditionExpression2 }
            };

            var orderExpression = from o in taskConfig.OperationOrders
                                  select new OrderExpression {
                                      AttributeName = o.AttributeName,
                                      OrderType = o.Type
                                  };

            var queryExpression = new QueryExpression {
                EntityName = taskConfig.EntityName,
                ColumnSet = columnSet,
                Criteria = filter,
                Orders = orderExpression.ToArray()
            };

            var request = new QueryExpressionToFetchXmlRequest {
                Query = queryExpression
            };

            var fetchResponse = (QueryExpressionToFetchXmlResponse)crmService.Execute(request);

            var rReq = new RetrieveMultipleRequest {
                Query = queryExpression
            };

            var rResponse = (RetrieveMultipleResponse)crmService.Execute(rReq);

            return new DataTable();
        }

        /// <summary>
        /// Keeps only the conditions whose NextConditionOperator equals the requested operator. A
        /// condition without a CurrentValue gets a null Values array; otherwise its single value
        /// comes from GetValue. When no condition matches, the result is an empty array.
        /// </summary>
        static ConditionExpression[] GetConditionsGroup(CrmTaskConfig taskConfig, LogicalOperator logicalOperator) {
            return (from c in taskConfig.OperationConditions
                    where c.NextConditionOperator == logicalOperator
                    select new ConditionExpression {
                        AttributeName = c.AttributeName,
                        Operator = c.ConditionOperator,
                        Values = c.CurrentValue != null ? new object[] { c.CurrentValue.GetValue() } : null
                    }).ToArray();
        }
    }
}
