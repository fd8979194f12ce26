/*
 * Serves the Gantt assignments request. Post forces the query into a single page of up to 10000
 * rows with no total count, maps the request to an execution DTO and runs it under the current web
 * session. It then loads the portlet by PortletId and deserializes its stored GanttConfiguration.
 * Each returned row becomes one AssignmentViewModel, built by Create from that configuration and
 * the row, and the list keeps the order in which the rows arrive. A null portlet or execution
 * service makes the constructor throw.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.Gantt.Configuration;
using ElbeRix.Portal.PortletPlugin.Gantt.Requests;
using ElbeRix.Portal.PortletPlugin.Gantt.ViewModels;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Execution;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Services
{
    public class GanttAssignmentsStackService : BaseService
    {
        private readonly IPaginableExecutionService executionService;
        private readonly IHierarchicalEntityService<PortletDto> portletService;

        public GanttAssignmentsStackService(IHierarchicalEntityService<PortletDto> portletService, IPaginableExecutionService executionService, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
        }

        public IEnumerable<AssignmentViewModel> Post(GanttAssingmentsRequest ganttAssingmentsRequest)
        {
            var ret = new List<AssignmentViewModel>();
            // These flags are set on the request before mapping so they carry into the execution
            // DTO; rows past the first 10000 are not returned.
            ganttAssingmentsRequest.SkipTotal = true;
            ganttAssingmentsRequest.PageSize = 10000; //Unlock paging for gantt chart
            ganttAssingmentsRequest.CheckColumnsForFiltering = true;
            var executionDsDto = Mapper.Map<PaginableDataSourceExecutionDto>(ganttAssingmentsRequest);
            // Set after mapping, so the query always runs under this service's WebSession.
            executionDsDto.Session = WebSession;
            var executionResultDsDto = executionService.Execute(executionDsDto);

            var portletInfo = portletService.Get(ganttAssingmentsRequest.PortletId);
            var config = JsonSerializer.DeserializeFromString<GanttConfiguration>(portletInfo.Configuration);
            foreach (var row in executionResultDsDto.Rows)
            {
                var gridStorePartial = new AssignmentViewModel();
                gridStorePartial.Create(config, row);
                ret.Add(gridStorePartial);
            }

            return ret;
        }
    }
}
