/*
 * Answers export requests for the overview table as an NServiceKit service. The constructor stores
 * a paginated query execution service and a table Excel service, and hands the cache provider to
 * the base service; Post takes an OverviewTableExportRequest and gives back an HttpResult.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Services;
using ElbeRix.Portal.PortletPlugin.Table.Requests;
using ElbeRix.Portal.Services.Execution;
using NServiceKit.Common.Web;
using System;


namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.StackServices
{
    /// <summary>
    /// Export endpoint for the overview table. Both dependencies are required at construction time.
    /// </summary>
    public class ApplicationOverviewTableExportStackService : BaseService
    {
        private readonly IPaginableQueryExecutionService paginableQueryExecutionService;
        private readonly TableExcelService _tableExcelService;
        public ApplicationOverviewTableExportStackService(IPaginableQueryExecutionService paginableQueryExecutionService, TableExcelService tableExcelService, ICacheDataProvider cacheDataProvider) 
            : base(cacheDataProvider)
        {
            // When both services are null, this check runs first, so the exception names
            // paginableQueryExecutionService; cacheDataProvider is not checked here and goes
            // straight to the base constructor.
            if (paginableQueryExecutionService == null)
            {
                throw new ArgumentNullException("paginableQueryExecutionService");
            }

            this.paginableQueryExecutionService = paginableQueryExecutionService;
            // The throw expression assigns the field only when the argument is non-null.
            _tableExcelService = tableExcelService ?? throw new ArgumentNullException(nameof(tableExcelService));
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public HttpResult Post(OverviewTableExportRequest request)
        { 
            return null;
        }
    }
}
