using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>A help request as the server stores it; the deliverable execution is kept packed as text.</summary>
    public class ServerHelpRequest
    {
        /// <summary>
        /// A string here, unlike the Guid identities of workflow, execution, handover and process
        /// below.
        /// </summary>
        public string Id { get; set; }
        public SharedHelpRequestStatus Status { get; set; }
        public string Login { get; set; }
        /// <summary>
        /// Copied as is in both conversions, so its DateTime Kind passes through unchanged.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        public Guid Workflow { get; set; }
        public string WorkflowName { get; set; }
        public Guid WorkflowVersion { get; set; }
        public Guid ExecutionId { get; set; }
        public Guid HandoverId { get; set; }
        public Guid ProcessIdentity { get; set; }
        public string InstanceName { get; set; }
        public string TransactionName { get; set; }
        public string LanguageCode { get; set; }
        public string RequestComment { get; set; }
        public string ResponseComment { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Holds only the packed data string; FromShared unwraps it from the shared content object
        /// and ToShared wraps it again.
        /// </summary>
        public string DeliverableExecution { get; set; }

        /// <summary>
        /// Copies every field unchanged except the deliverable; the null-conditional access keeps a
        /// null deliverable null, otherwise only its Data string is kept.
        /// </summary>
        public static ServerHelpRequest FromShared(SharedHelpRequest shared) =>
            new ServerHelpRequest
            {
                Id = shared.Id,
                Status = shared.Status,
                Login = shared.Login,
                TimeStamp = shared.TimeStamp,
                Workflow = shared.Workflow,
                WorkflowName = shared.WorkflowName,
                WorkflowVersion = shared.WorkflowVersion,
                ExecutionId = shared.ExecutionId,
                HandoverId = shared.HandoverId,
                ProcessIdentity = shared.ProcessIdentity,
                InstanceName = shared.InstanceName,
                TransactionName = shared.TransactionName,
                LanguageCode = shared.LanguageCode,
                RequestComment = shared.RequestComment,
                ResponseComment = shared.ResponseComment,
                ErrorMessage = shared.ErrorMessage,
                DeliverableExecution = shared.DeliverableExecution?.Data
            };

        /// <summary>
        /// Mirror of FromShared: a null string gives a null deliverable, while any other string, an
        /// empty one included, is wrapped in a new PackedContent, so a round trip keeps the data
        /// but not the original content object.
        /// </summary>
        public SharedHelpRequest ToShared() =>
            new SharedHelpRequest
            {
                Id = Id,
                Status = Status,
                Login = Login,
                TimeStamp = TimeStamp,
                Workflow = Workflow,
                WorkflowName = WorkflowName,
                WorkflowVersion = WorkflowVersion,
                ExecutionId = ExecutionId,
                HandoverId = HandoverId,
                ProcessIdentity = ProcessIdentity,
                InstanceName = InstanceName,
                TransactionName = TransactionName,
                LanguageCode = LanguageCode,
                RequestComment = RequestComment,
                ResponseComment = ResponseComment,
                ErrorMessage = ErrorMessage,
                DeliverableExecution = DeliverableExecution == null ? null : new PackedContent(DeliverableExecution)
            };
    }
}
