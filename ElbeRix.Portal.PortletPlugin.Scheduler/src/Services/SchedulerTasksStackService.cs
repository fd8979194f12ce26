/*
 * Answers a scheduler task request by running the assignment query first, then the task query, and
 * joining the two in memory. Each task gets the resource Ids of the assignments whose TaskId
 * equals its Id. Both queries come from the same request and run in the caller's web session. Rows
 * become view models through the column names in the portlet's stored configuration, and tasks
 * without usable start and end dates are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Scheduler.Configuration;
using ElbeRix.Portal.PortletPlugin.Scheduler.Requests;
using ElbeRix.Portal.PortletPlugin.Scheduler.ViewModels;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Execution;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.Services
{
	public class SchedulerTasksStackService : BaseService
	{
		private readonly IPaginableExecutionService executionService;
		private readonly SchedulerService schedulerService;
		private readonly IHierarchicalEntityService<PortletDto> portletService;

		public SchedulerTasksStackService(SchedulerService schedulerService, IHierarchicalEntityService<PortletDto> portletService, IPaginableExecutionService executionService, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
		{
			if (schedulerService == null)
				throw new ArgumentNullException("schedulerService");
			
			if (portletService == null)
				throw new ArgumentNullException("portletService");

			if (executionService == null)
				throw new ArgumentNullException("executionService");

			this.schedulerService = schedulerService;
			this.portletService = portletService;
			this.executionService = executionService;
		}

		public IEnumerable<TaskViewModel> Post(SchedulerTasksAndAssignmentsRequest schedulerTasksRequest)
		{
			// These settings are written onto the request itself, so the Mapper.Map copy inside
			// BuildAssignmentsDto starts from them.
			schedulerTasksRequest.SkipTotal = true;
			schedulerTasksRequest.PageSize = 100000;
			schedulerTasksRequest.CheckColumnsForFiltering = true;

			var assignments = new List<AssignmentViewModel>();
			// Assignments must be loaded before tasks because the task loop reads them to fill
			// ResourceIds.
			var assignmentExecution = schedulerService.BuildAssignmentsDto(schedulerTasksRequest, this.WebSession);
			var assignmentsResult = executionService.Execute(assignmentExecution);	
			var configuration = JsonSerializer.DeserializeFromString<Configuration.SchedulerConfiguration>(portletService.Get(schedulerTasksRequest.PortletId).Configuration);
			
			foreach (var row in assignmentsResult.Rows)
			{
				var assignment = new AssignmentViewModel();
				assignment.Create(configuration, row);
				assignments.Add(assignment);
			}

			var tasks = new List<TaskViewModel>();
			var taskExecution = schedulerService.BuildTaskExecutionDto(schedulerTasksRequest);
			// BuildTaskExecutionDto leaves Session unset, so it is attached here.
			taskExecution.Session = this.WebSession;
			var tasksResult = executionService.Execute(taskExecution);
				
			configuration = JsonSerializer.DeserializeFromString<Configuration.SchedulerConfiguration>(portletService.Get(schedulerTasksRequest.PortletId).Configuration);
				
			foreach (var row in tasksResult.Rows)
			{
				var task = new TaskViewModel();
				task.Create(configuration, row);
				// Ids are compared as strings; e.g. assignments (T1,R1), (T1,R2), (T2,R3) give
				// task T1 the list [R1, R2], and a task with no assignments gets an empty list.
				task.ResourceIds = assignments.Where(x => x.TaskId == task.Id).Select(a => a.ResourceId).ToList();
				tasks.Add(task);
			}

			// TaskViewModel sets Start or End to DateTime.MinValue when the text fails to parse,
			// so this drops tasks whose dates are missing or unparsable.
			tasks.RemoveAll(x => x.Start == null || x.End == null || (x.Start == DateTime.MinValue || x.End == DateTime.MinValue));

			return tasks;
		}
	}
}
