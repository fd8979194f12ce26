/*
 * Returns the dependency rows of a Gantt portlet as view models. The request is forced into one
 * page of up to 10000 rows with no total count, mapped to an execution DTO, and run under the base
 * service's WebSession. Each row is then converted by DependencyViewModel according to the
 * portlet's saved Gantt configuration.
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
        GanttDependenciesStackService : BaseService
    {
        private readonly IPaginableExecutionService executionService;
        private readonly IHierarchicalEntityService<PortletDto> portletService;

        public GanttDependenciesStackService(IHierarchicalEntityService<PortletDto> portletService,
            IPaginableExecutionService executionService,
            ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
        }

        public IEnumerable<DependencyViewModel> Post(GanttDependenciesRequest ganttDependenciesRequest)
        {
            var viewModels = new List<DependencyViewModel>();

            // These settings are set on the request before mapping so that the execution DTO picks
            // them up. Rows past the first 10000 are not returned.
            ganttDependenciesRequest.SkipTotal = true;
            ganttDependenciesRequest.PageSize = 10000;
            ganttDependenciesRequest.CheckColumnsForFiltering = true;

            var dataSource =
                Mapper.Map<PaginableDataSourceExecutionDto>(ganttDependenciesRequest);
            dataSource.Session = WebSession;

            var executionResult = executionService.Execute(dataSource);

            // The portlet configuration is read once after execution and reused for every row.
            var configDto =
                JsonSerializer.DeserializeFromString<GanttConfiguration>(
                    this.portletService.Get(ganttDependenciesRequest.PortletId).Configuration);

            foreach (var row in executionResult.Rows)
            {
                var viewModel = new DependencyViewModel();
                // Each row becomes its own view model, added in result order.
                viewModel.Create(configDto, row);
                viewModels.Add(viewModel);
            }

            return viewModels;
        }
    }
}
