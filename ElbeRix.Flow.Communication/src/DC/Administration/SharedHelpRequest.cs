/*
 * Carries a help request raised during a workflow execution: who raised it, for which workflow,
 * version, process, execution and handover, the request and response comments, the error message,
 * language and status.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedHelpRequest
    {
        public PackedContent DeliverableExecution { get; set; }
        public string ErrorMessage { get; set; }
        public Guid ExecutionId { get; set; }
        public Guid HandoverId { get; set; }
        /// <summary>
        /// A string, while the other identifiers on this class are Guids.
        /// </summary>
        public string Id { get; set; }
        public string InstanceName { get; set; }
        public string LanguageCode { get; set; }
        public string Login { get; set; }
        public Guid ProcessIdentity { get; set; }
        public string RequestComment { get; set; }
        public string ResponseComment { get; set; }
        /// <summary>
        /// Several status names share values, so for example Completed and SentBack cannot be told
        /// apart here.
        /// </summary>
        public SharedHelpRequestStatus Status { get; set; }
        public DateTime TimeStamp { get; set; }
        public string TransactionName { get; set; }
        public Guid Workflow { get; set; }
        public string WorkflowName { get; set; }
        public Guid WorkflowVersion { get; set; }
    }
}
