/*
 * Records a workflow event with its timestamps, executing user, execution and optional process
 * identity, workflow name, variable pairs and a flag that suppresses the system event.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedWorkflowEvent
    {
        public DateTime TimeStamp { get; set; }
        public string ExecutingUser { get; set; }
        /// <summary>
        /// A string here, while SharedExecutionInfo holds the execution identity as a Guid.
        /// </summary>
        public string ExecutionIdentity { get; set; }
        public Guid? ProcessIdentity { get; set; }
        public DateTime StartTime { get; set; }
        public bool SuppressSystemEvent { get; set; }
        public List<KeyValuePair<string, string>> Variables { get; set; }
        public string WorkflowName { get; set; }
    }
}
