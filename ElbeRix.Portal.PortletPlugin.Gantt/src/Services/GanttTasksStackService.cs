/*
 * Serves the Gantt tasks request. Post runs the tasks datasource as one unpaged page of up to
 * 10000 rows under the current web session, deserializes the portlet's stored GanttConfiguration
 * and builds one TaskViewModel per row. When the configuration enables summary calculation, the
 * summary service then fills in missing parent task dates. Only after that are tasks without a
 * usable start or end dropped. A null portlet, execution or summary service makes the constructor
 * throw.
 */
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
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Services
{
    public class GanttTasksStackService : BaseService
    {
        private readonly ISummaryTaskService summaryTaskService;
        private readonly IPaginableExecutionService executionService;
        private readonly IHierarchicalEntityService<PortletDto> portletService;

        public GanttTasksStackService(IHierarchicalEntityService<PortletDto> portletService, IPaginableExecutionService executionService, ICacheDataProvider cacheDataProvider, ISummaryTaskService summaryTaskService) : base(cacheDataProvider)
        {
            this.summaryTaskService = summaryTaskService ?? throw new ArgumentNullException(nameof(summaryTaskService));
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
        }

        public IEnumerable<TaskViewModel> Post(GanttTasksRequest ganttTasksRequest)
        {
            var ret = new List<TaskViewModel>();
            ganttTasksRequest.SkipTotal = true;
            ganttTasksRequest.PageSize = 10000; //Unlock paging for gantt chart
            ganttTasksRequest.CheckColumnsForFiltering = true;
            var executionDsDto = Mapper.Map<PaginableDataSourceExecutionDto>(ganttTasksRequest);
            executionDsDto.Session = WebSession;
            var executionResultDsDto = executionService.Execute(executionDsDto);

            var portletInfo = portletService.Get(ganttTasksRequest.PortletId);
            var config = JsonSerializer.DeserializeFromString<GanttConfiguration>(portletInfo.Configuration);
            foreach (var row in executionResultDsDto.Rows)
            {
                var viewModel = new TaskViewModel();
                viewModel.Create(config, row);
                ret.Add(viewModel);
            }

            // The summary service gets the full list before filtering, so parents with missing
            // dates can take them from their children. For example, a parent with no dates whose
            // children span day 2 to 5 and day 4 to 9 gets day 2 to 9.
            if (config.CalculateSummaryTasks)
            {
                //calculate start and end dates for any tasks (leafs and folders)
                summaryTaskService.CalculateSummaryTasks(ret);
            }

            // A task is kept only if both Start and End are set and neither equals
            // DateTime.MinValue. In the example above, the parent would be removed here if summary
            // calculation were off.
            ret.RemoveAll(x => !x.Start.HasValue || x.Start.Value == DateTime.MinValue ||
                               !x.End.HasValue || x.End.Value == DateTime.MinValue);

            return ret;
        }
    }
}
