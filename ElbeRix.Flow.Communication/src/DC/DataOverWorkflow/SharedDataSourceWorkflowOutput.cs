/*
 * Lists table variable names for a workflow's output.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    public class SharedDataSourceWorkflowOutput
    {
        public List<string> TableVariableNames { get; set; }
    }
}
