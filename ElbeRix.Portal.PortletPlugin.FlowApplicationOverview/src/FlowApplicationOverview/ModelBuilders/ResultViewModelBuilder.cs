/*
 * Wraps a monitoring query response into a ResultViewModel. Total comes from the response's
 * TotalCount, not from the number of rows on this page. Rows come from RowViewModelBuilder, which
 * uses the page number and size to continue row numbering across pages.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.ModelBuilders
{
    public static class ResultViewModelBuilder
    {
        public static ResultViewModel Build(SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> queryResult, int pageNumber, int pageSize)
        {
            var resultCollection = new ResultViewModel
            {
                Total = queryResult.TotalCount,
                Rows = RowViewModelBuilder.Build(queryResult.QueryResult, pageNumber, pageSize)
            };
            return resultCollection;
        }
    }
}
