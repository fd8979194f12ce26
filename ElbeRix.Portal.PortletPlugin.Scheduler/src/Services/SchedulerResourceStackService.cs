/*
 * Serves the resource list for a scheduler portlet. It forces the request to fetch everything in
 * one page and runs it through the paginable execution service in the caller's web session. Each
 * returned row is then turned into a ResourceViewModel using the column names held in the
 * portlet's stored configuration.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Scheduler.Requests;
using ElbeRix.Portal.PortletPlugin.Scheduler.ViewModels;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Execution;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.Services
{
	public class SchedulerResourceStackService : BaseService
	{
		private readonly IPaginableExecutionService executionService;
		private readonly IHierarchicalEntityService<PortletDto> portletService;

		public SchedulerResourceStackService(IHierarchicalEntityService<PortletDto> portletService, IPaginableExecutionService executionService, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
		{
			if (portletService == null)
				throw new ArgumentNullException("portletService");
			
			if (executionService == null)
				throw new ArgumentNullException("executionService");

			this.portletService = portletService;
			this.executionService = executionService;
		}

		public IEnumerable<ResourceViewModel> Post(SchedulerResourcesRequest schedulerResourcesRequest)
		{
			var resources = new List<ResourceViewModel>();

			// One page of up to 100,000 rows with no total count; rows beyond that limit are not
			// returned.
			schedulerResourcesRequest.SkipTotal = true;
			schedulerResourcesRequest.PageSize = 100000;
			schedulerResourcesRequest.CheckColumnsForFiltering = true;

			
			var resourceExecution = Mapper.Map<PaginableDataSourceExecutionDto>(schedulerResourcesRequest);
			// The session from BaseService is attached to the mapped DTO before it runs.
			resourceExecution.Session = this.WebSession;
			var resourcesResult = executionService.Execute(resourceExecution);
				
			// The configuration is read from the portlet entity, not the request, and supplies the
			// column names each ResourceViewModel.Create uses.
			var configuration = JsonSerializer.DeserializeFromString<Configuration.SchedulerConfiguration>(portletService.Get(schedulerResourcesRequest.PortletId).Configuration);
				
			foreach (var row in resourcesResult.Rows)
			{
				var resource = new ResourceViewModel();
				resource.Create(configuration, row);
				resources.Add(resource);
			}

			return resources;
		}
	}
}
