/*
 * Wraps a monitoring query response into the grid result: the server's total count plus rows
 * numbered for the requested page.
 */
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.ModelBuilders
{
    public static class ResultViewModelBuilder
    {
        public static ResultViewModel Build(SharedExtendedQueryResponse<SharedMonitoringTask> queryResult, int pageNumber, int pageSize)
        {
            var model = new ResultViewModel
            {
                Total = queryResult.TotalCount ,
                Headers = null,
                Rows = RowViewModelBuilder.Build(queryResult.QueryResult, pageNumber, pageSize)
            };
            return model;
        }
    }
}
