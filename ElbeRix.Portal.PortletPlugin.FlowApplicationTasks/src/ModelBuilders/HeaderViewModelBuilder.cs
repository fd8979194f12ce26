/*
 * Supplies the fixed column list for the task grid. It is sent on its own, separately from the
 * rows, and every code here matches a key that RowViewModelBuilder.BuildModel writes into each
 * row.
 */
using ElbeRix.Flow.Communication.DC.Portal.Models;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.ModelBuilders
{
    public static class HeaderViewModelBuilder
    {
        /// <summary>
        /// Renaming a code here without renaming the matching row key leaves that column empty. The
        /// last argument is true only for the two identity columns.
        /// </summary>
        public static List<HeaderViewModel> Build()
        {
            return new List<HeaderViewModel>
            {
				//visible
				new HeaderViewModel("WaitingTime", "WaitingTime", false),
	new HeaderViewModel("Application", "Application", false),
	new HeaderViewModel("Assignee", "Assignee", false),
	new HeaderViewModel("Status", "Status", false),
	new HeaderViewModel("Created", "Created", false),
	new HeaderViewModel("CalculatedProcessIdentity", "CalculatedProcessIdentity", false),
	new HeaderViewModel("RunTime", "RunTime", false),
	new HeaderViewModel("TaskName", "TaskName", false),
	new HeaderViewModel("WorkStarted", "WorkStarted", false),
	new HeaderViewModel("WorkFinished", "WorkFinished", false),
	//hidden
	new HeaderViewModel("HandoverIdentity", "HandoverIdentity", true),
	new HeaderViewModel("ProcessIdentity", "ProcessIdentity", true),

            };
        }
    }

}
