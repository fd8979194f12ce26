/*
 * Turns monitoring tasks into dictionary-like rows keyed by field name and gives each row a
 * running id that continues across pages.
 */
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.ModelBuilders
{
    public static class RowViewModelBuilder
    {
        public static List<RowViewModel> Build(IEnumerable<SharedMonitoringTask> tasks, int pageNumber, int pageSize)
        {
            // The page number comes in 1-based. With page 3 and size 20 it becomes 2, so rowId
            // starts at 40 and the rows get ids 41 to 60. For page 1, zero, a negative page or a
            // pageSize of zero or less, ids start at 1.
            pageNumber--;
            int rowId = 0;
            if (pageSize > 0 && pageNumber > 0)
            {
                rowId = pageNumber * pageSize;
            }
            // The pre-increment inside the lambda updates the captured rowId, and ToList runs the
            // sequence once in order, so the ids come out consecutive.
            return tasks.Select(task => BuildModel(task, ++rowId)).ToList();
        }

        public static RowViewModel BuildModel(SharedMonitoringTask task, int rowId)
        {
            var row = new RowViewModel();
            row.Add(nameof(SharedMonitoringTask.TaskName), task.TaskName);
	row.Add(nameof(SharedMonitoringTask.Assignee), task.Assignee);
	row.Add(nameof(SharedMonitoringTask.Application), task.Application);
	row.Add(nameof(SharedMonitoringTask.Status), task.Status);
	row.Add(nameof(SharedMonitoringTask.Created), task.Created);
	row.Add(nameof(SharedMonitoringTask.ProcessIdentity), task.ProcessIdentity);
	row.Add(nameof(SharedMonitoringTask.HandoverIdentity), task.HandoverIdentity);
	row.Add(nameof(SharedMonitoringTask.RunTime), task.RunTime);
	row.Add(nameof(SharedMonitoringTask.WaitingTime), task.WaitingTime);
	row.Add(nameof(SharedMonitoringTask.WorkStarted), task.WorkStarted);
	row.Add(nameof(SharedMonitoringTask.CalculatedProcessIdentity), task.CalculatedProcessIdentity);
	row.Add(nameof(SharedMonitoringTask.WorkFinished), task.WorkFinished);
// Added after the task fields, so "id" is not one of the header codes.
row.Add("id", rowId);
            return row;
        }
    }
}
