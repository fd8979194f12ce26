/*
 * Lists the predefined input kinds a workflow can declare; None has the default value zero.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public enum SharedPredefinedWorkflowInput
    {
        None,
        WorkflowProperties,
        DataSource,
        DataSourceItem,
        DataSourceWorkflow,
        DataSourceWithPagingAndFiltering,
        DataSourceWithPagingAndFilteringWorkflow
    }
}
