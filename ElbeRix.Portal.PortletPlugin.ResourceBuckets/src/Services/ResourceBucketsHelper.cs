/*
 * Provides building blocks for the resource buckets view. It pads a partly filled bucket with a
 * hidden filler task, computes the start date of a week number for a culture, and turns one
 * ResourceBucketsRequest into three data-source requests for tasks, assignments and resources. The
 * class has no fields, so the single shared instance carries no state between calls.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Requests;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Services
{
    public class ResourceBucketsHelper
    {
        /// <summary>
        /// The filler task covers zero time at the given date, has zero progress, and uses a fixed
        /// Id and Title. IsVisible is false, so it can be told apart from real tasks.
        /// </summary>
        public TaskViewModel BuildEmptyTask(decimal emptyBucketVolume, DateTime dateOfTask)
        {
            return new TaskViewModel
            {
                weight = emptyBucketVolume,
                End = dateOfTask,
                Start = dateOfTask,
                PercentComplete = decimal.Zero,
                Title = "Empty",
                Id = "Unassigned",
                IsVisible = false
            };
        }

        public List<TaskViewModel> AddEmptyTask(int bucketVolume, DateTime filteredDate, List<TaskViewModel> filteredTasks, decimal tasksVolume)
        {
            // Adds a filler only when the bucket is partly used. For example, bucketVolume 8 and
            // tasksVolume 5 add an empty task of weight 3, while tasksVolume 0 or 8 or more adds
            // nothing. The passed list is changed in place and then returned.
            if (tasksVolume > decimal.Zero && tasksVolume < bucketVolume)
            {
                var emptyTaskWeight = bucketVolume - tasksVolume;
                var emptyTask = BuildEmptyTask(emptyTaskWeight, filteredDate);
                filteredTasks.Add(emptyTask);
            }

            return filteredTasks;
        }

        public DateTime FirstDateOfWeek(int year, int weekOfYear, CultureInfo ci)
        {
            // Counting starts from 1 July of the given year and moves forward day by day to the
            // culture's first day of the week.
            DateTime jan1 = new DateTime(year, 7, 1);

            while (jan1.DayOfWeek != ci.DateTimeFormat.FirstDayOfWeek)
                jan1 = jan1.AddDays(1);

            // Finds which week that date falls in under the culture's week rule, then offsets by
            // whole weeks. For example, if it lands in week 27 and weekOfYear is 30, the result is
            // 21 days later. An earlier weekOfYear gives a negative offset and moves back.
            int firstWeek = ci.Calendar.GetWeekOfYear(jan1, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);

            int weekNum = weekOfYear - firstWeek;

            return jan1.AddDays(weekNum * 7);
        }
        /// <summary>
        /// Page 1 with a page size of 100000 fetches up to that many rows in a single call instead
        /// of paging.
        /// </summary>
        public PaginableDataSourceExecutionDto BuildTaskExecutionDto(ResourceBucketsRequest request)
        {
            return new PaginableDataSourceExecutionDto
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
                Search = request.Search
            };
        }
        /// <summary>
        /// Unlike the tasks and resources requests, this passes no Search and leaves
        /// CheckColumnsForFiltering at its default. It still applies the same RowFilter.
        /// </summary>
        public PaginableDataSourceExecutionDto BuildAssignmentsExecutionDto(ResourceBucketsRequest request)
        {
            return new PaginableDataSourceExecutionDto
            {
                DataSourceType = request.DataSourceType,
                OutputVariable = request.AssignmentsOutputVariable,
                QueryId = request.AssignmentsQueryId,
                WorkflowId = request.AssignmentsWorkflowId,
                PortletId = request.PortletId,
                RefreshWorkflowCache = request.RefreshWorkflowCache,

                PageSize = 100000,
                PageNumber = 1,
                RowFilter = request.RowFilter,
            };
        }
        public PaginableDataSourceExecutionDto BuildResourcesExecutionDto(ResourceBucketsRequest request)
        {
            return new PaginableDataSourceExecutionDto
            {
                DataSourceType = request.DataSourceType,
                OutputVariable = request.ResourcesOutputVariable,
                QueryId = request.ResourcesQueryId,
                WorkflowId = request.ResourcesWorkflowId,
                PortletId = request.PortletId,
                CheckColumnsForFiltering = true,
                RefreshWorkflowCache = request.RefreshWorkflowCache,

                PageSize = 100000,
                PageNumber = 1,
                RowFilter = request.RowFilter,
                Search = request.Search
            };
        }
    }
}
