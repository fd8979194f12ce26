/*
 * Serves the Gantt resources request. Post forces the query into a single page of up to 10000 rows
 * with no total count, maps the request to an execution DTO and runs it under the current web
 * session. It then loads the portlet by PortletId and deserializes its stored GanttConfiguration.
 * Each returned row becomes one ResourceViewModel, built by Create from that configuration and the
 * row, and the list keeps the order in which the rows arrive. A null portlet or execution service
 * makes the constructor throw.
 */
using ElbeRix.Portal.PortletPlugin.Gantt.Configuration;
using ElbeRix.Portal.PortletPlugin.Gantt.Requests;
using System;
using System.Collections.Generic;
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.Gantt.ViewModels;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Execution;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Services
{
    public class GanttResourceStackService : BaseService
    {
        private readonly IPaginableExecutionService executionService;
        private readonly IHierarchicalEntityService<PortletDto> portletService;

        public GanttResourceStackService(IHierarchicalEntityService<PortletDto> portletService, IPaginableExecutionService executionService, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
        }

        public IEnumerable<ResourceViewModel> Post(GanttResourcesRequest ganttResourcesRequest)
        {
            var ret = new List<ResourceViewModel>();
            // These flags are set on the request before mapping so they carry into the execution
            // DTO; rows past the first 10000 are not returned.
            ganttResourcesRequest.SkipTotal = true;
            ganttResourcesRequest.PageSize = 10000; //Unlock paging for gantt chart
            ganttResourcesRequest.CheckColumnsForFiltering = true;
            var executionDsDto = Mapper.Map<PaginableDataSourceExecutionDto>(ganttResourcesRequest);
            executionDsDto.Session = WebSession;
            var executionResultDsDto = executionService.Execute(executionDsDto);

            var portletInfo = portletService.Get(ganttResourcesRequest.PortletId);
            // The configuration is read fresh from the portlet on every call, after the query has
            // already run.
            var config = JsonSerializer.DeserializeFromString<GanttConfiguration>(portletInfo.Configuration);
            foreach (var row in executionResultDsDto.Rows)
            {
                var viewModel = new ResourceViewModel();
                viewModel.Create(config, row);
                ret.Add(viewModel);
            }

            return ret;
        }
    }
}
