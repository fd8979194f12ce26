/*
 * Configures a workflow as a data source: its id and name, the query settings, the input table
 * variable's shape and the output variable names.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.QuerySettings;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    public class SharedDataSourceWorkflowConfig
    {
        /// <summary>
        /// Only a name and column names; ToSharedTableVariable builds one from an engine
        /// TableVariable.
        /// </summary>
        public ElbeRix.Flow.Communication.DC.Engine.SharedTableVariable Input { get; set; }
        public SharedDataSourceWorkflowOutput Output { get; set; }
        public SharedQuerySettings QuerySettings { get; set; }
        public Guid WorkflowIdentifier { get; set; }
        public string WorkflowName { get; set; }
    }
}
