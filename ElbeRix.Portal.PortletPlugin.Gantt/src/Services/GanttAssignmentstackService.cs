/*
 * Returns the assignment rows of a Gantt portlet as view models. The incoming request is first
 * forced into a single large page with no total count. It is then mapped to an execution DTO and
 * run under the current caller's web session. Each resulting row is turned into an
 * AssignmentViewModel, using the portlet's saved Gantt configuration to know which columns hold
 * which fields.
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
using NServiceKit.Text;
using ElbeRix.Portal.Services.Execution;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Services
{
    public class
        GanttAssignmentstackService : BaseService
    {
        private readonly IPaginableExecutionService executionService;
        private readonly IHierarchicalEntityService<PortletDto> portletService;

        public GanttAssignmentstackService(IHierarchicalEntityService<PortletDto> portletService,
            IPaginableExecutionService executionService,
            ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
        }

        public IEnumerable<AssignmentViewModel> Post(GanttAssingmentsRequest ganttAssingmentsRequest)
        {
            var viewModels = new List<AssignmentViewModel>();

            // These request settings are changed before mapping so that the mapped DTO carries
            // them. At most 10000 rows come back; rows beyond that page are not returned.
            ganttAssingmentsRequest.SkipTotal = true;
            ganttAssingmentsRequest.PageSize = 10000;
            ganttAssingmentsRequest.CheckColumnsForFiltering = true;

            var dataSource =
                Mapper.Map<PaginableDataSourceExecutionDto>(ganttAssingmentsRequest);
            // The session is taken from the current context here, while the dependencies service
            // uses the base WebSession property.
            dataSource.Session =
                GetWebSession(GetCurrentContext());

            var executionResult = executionService.Execute(dataSource);

            // The configuration is parsed once per call and shared by every row.
            var configDto =
                JsonSerializer.DeserializeFromString<GanttConfiguration>(
                    this.portletService.Get(ganttAssingmentsRequest.PortletId).Configuration);

            foreach (var row in executionResult.Rows)
            {
                var viewModel = new AssignmentViewModel();
                // Create fills only the fields whose column names are set in the configuration.
                viewModel.Create(configDto, row);
                viewModels.Add(viewModel);
            }

            return viewModels;
        }
    }
}
