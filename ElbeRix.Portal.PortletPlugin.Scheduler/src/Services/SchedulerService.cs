/*
 * Turns one tasks-and-assignments request into the two data-source execution DTOs that
 * SchedulerTasksStackService runs, holding no state so each build depends only on its arguments.
 */
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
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
	public class SchedulerService 
	{
		/// <summary>
		/// Constructs the task DTO field by field instead of mapping, so only the listed request
		/// fields carry over. Session is left unset, and SchedulerTasksStackService attaches it
		/// after this returns.
		/// </summary>
		public PaginableDataSourceExecutionDto BuildTaskExecutionDto(SchedulerTasksAndAssignmentsRequest request)
		{
			return new PaginableDataSourceExecutionDto()
			{
				DataSourceType = request.DataSourceType,
				OutputVariable = request.TasksOutputVariable,
				QueryId = request.TasksQueryId,
				WorkflowId = request.TasksWorkflowId,
				PortletId = request.PortletId,
				CheckColumnsForFiltering = true,
				RefreshWorkflowCache = request.RefreshWorkflowCache,
				PageSize = 100000,
				PageNumber = 1,
				RowFilter = request.RowFilter,
				Search = request.Search,
				IgnoreExecutionCheck = request.IgnoreExecutionCheck
			};
		}

		/// <summary>
		/// Builds the assignment query from the same request, switching the output variable, query
		/// and workflow to the assignment ones. Like the task query, it reads page 1.
		/// </summary>
		public PaginableDataSourceExecutionDto BuildAssignmentsDto(SchedulerTasksAndAssignmentsRequest schedulerTasksRequest,
			IWebSession session)
		{
			var assignmentExecution = Mapper.Map<PaginableDataSourceExecutionDto>(schedulerTasksRequest);
			// After mapping, each assignment-specific value overwrites the copied one, so the task
			// output variable, QueryId and WorkflowId never reach the assignment query.
			assignmentExecution.OutputVariable = schedulerTasksRequest.AssignmentsOutputVariable;
			assignmentExecution.PageNumber = 1;
			assignmentExecution.PageSize = 100000;
			assignmentExecution.SkipTotal = true;
			assignmentExecution.QueryId = schedulerTasksRequest.AssignmentsQueryId;
			assignmentExecution.WorkflowId = schedulerTasksRequest.AssignmentsWorkflowId;
			assignmentExecution.DataSourceType = schedulerTasksRequest.DataSourceType;
			// Unlike BuildTaskExecutionDto, this method receives the session and sets it itself.
			assignmentExecution.Session = session;
			assignmentExecution.IgnoreExecutionCheck = schedulerTasksRequest.IgnoreExecutionCheck;
			return assignmentExecution;
		}
	}
}
