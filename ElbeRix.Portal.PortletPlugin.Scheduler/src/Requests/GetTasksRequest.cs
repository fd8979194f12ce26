/*
 * Request types for two POST routes of the scheduler plugin, both inheriting the paging and
 * execution fields of PaginableDataSourceExecutionDto.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Portal.PortletPlugin.Scheduler.Requests
{
    [Route("/plugins/schedulerTasksAndAssignments", "POST")]
    public class SchedulerTasksAndAssignmentsRequest : PaginableDataSourceExecutionDto
    {
        /// <summary>
        /// Tasks and assignments each carry their own query id, workflow id and output variable
        /// name.
        /// </summary>
        public Guid TasksQueryId { get; set; }
        public Guid AssignmentsQueryId { get; set; }
        public Guid TasksWorkflowId { get; set; }
        public Guid AssignmentsWorkflowId { get; set; }
        public string TasksOutputVariable { get; set; }
        public string AssignmentsOutputVariable { get; set; }
    }

    /// <summary>
    /// Adds no fields; it differs from its base only by this route.
    /// </summary>
    [Route("/plugins/schedulerTasks", "POST")]
    public class SchedulerTasksRequest : PaginableDataSourceExecutionDto
    {
    }
}
