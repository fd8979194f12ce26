/*
 * Designer-side copy of a help request. It converts to and from SharedHelpRequest and holds Status
 * as display text instead of the shared enum. Two switch methods translate between the nine enum
 * values and their texts, and each is the inverse of the other. For example, InProgress becomes
 * "In progress" and then InProgress again. Any enum value or text outside these nine throws
 * ArgumentOutOfRangeException. So if Status is set to any other string, ToShared throws. A null
 * Status also throws, because null matches no case and falls to the default.
 */
using System;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
	public class DesignerHelpRequest
	{
		public string Id { get; set; }
		public string Login { get; set; }

		[FriendlyName("Execution ID")]
		public Guid ExecutionIdentity { get; set; }

		public Guid Workflow { get; set; }

		[FriendlyName("Workflow name")]
		public string WorkflowName { get; set; }

		[FriendlyName("Workflow version")]
		public Guid WorkflowVersion { get; set; }

		[FriendlyName("Process ID")]
		public Guid ProcessIdentity { get; set; }

		[FriendlyName("Handover ID")]
		public Guid HandoverIdentity { get; set; }

		[FriendlyName("Time stamp")]
		public DateTime TimeStamp { get; set; }

		[FriendlyName("Request comment")]
		public string RequestComment { get; set; }

		[FriendlyName("Response comment")]
		public string ResponseComment { get; set; }
		/// <summary>
		/// This package is assigned directly in both conversions.
		/// </summary>
		public PackedContent DeliverableExecution { get; set; }
		public string Status { get; set; }

		[FriendlyName("Language code")]
		public string LanguageCode { get; set; }

		[FriendlyName("Error message")]
		public string ErrorMessage { get; set; }

		[FriendlyName("Instance name")]
		public string InstanceName { get; set; }

		[FriendlyName("Transaction name")]
		public string TransactionName { get; set; }

		/// <summary>
		/// request must not be null. ExecutionId and HandoverId on the shared type map to
		/// ExecutionIdentity and HandoverIdentity here.
		/// </summary>
		public static DesignerHelpRequest FromShared(SharedHelpRequest request)
		{
			return new DesignerHelpRequest
			{
				Id = request.Id,
				Login = request.Login,
				ExecutionIdentity = request.ExecutionId,
				Workflow = request.Workflow,
				WorkflowName = request.WorkflowName,
				WorkflowVersion = request.WorkflowVersion,
				ProcessIdentity = request.ProcessIdentity,
				HandoverIdentity = request.HandoverId,
				TimeStamp = request.TimeStamp,
				RequestComment = request.RequestComment,
				ResponseComment = request.ResponseComment,
				DeliverableExecution = request.DeliverableExecution,
				Status = StatusToFriendlyName(request.Status),
				LanguageCode = request.LanguageCode,
				ErrorMessage = request.ErrorMessage,
				InstanceName = request.InstanceName,
				TransactionName = request.TransactionName,
			};
		}

		/// <summary>
		/// Status goes through FriendlyNameToStatus, so this throws unless Status holds one of the
		/// nine texts exactly.
		/// </summary>
		public SharedHelpRequest ToShared()
		{
			return new SharedHelpRequest
			{
				Id = Id,
				Login = Login,
				ExecutionId = ExecutionIdentity,
				Workflow = Workflow,
				WorkflowName = WorkflowName,
				WorkflowVersion = WorkflowVersion,
				ProcessIdentity = ProcessIdentity,
				HandoverId = HandoverIdentity,
				TimeStamp = TimeStamp,
				RequestComment = RequestComment,
				ResponseComment = ResponseComment,
				DeliverableExecution = DeliverableExecution,
				Status = FriendlyNameToStatus(Status),
				LanguageCode = LanguageCode,
				ErrorMessage = ErrorMessage,
				InstanceName = InstanceName,
				TransactionName = TransactionName,
			};
		}


		/// <summary>
		/// Throws for any enum value not listed, so a new status added to the shared enum makes
		/// FromShared throw until a case is added here.
		/// </summary>
		private static string StatusToFriendlyName(SharedHelpRequestStatus status)
		{
			switch (status)
			{
				case SharedHelpRequestStatus.New:
					return "New";
				case SharedHelpRequestStatus.InProgress:
					return "In progress";
				case SharedHelpRequestStatus.SentBack:
					return "Sent back";
				case SharedHelpRequestStatus.Retried:
					return "Retried";
				case SharedHelpRequestStatus.RetriedWithError:
					return "Retried with errors";
				case SharedHelpRequestStatus.Resolved:
					return "Resolved";
				case SharedHelpRequestStatus.CancelledByAdministrator:
					return "Cancelled by administrator";
				case SharedHelpRequestStatus.CancelledByUser:
					return "Cancelled by user";
				case SharedHelpRequestStatus.SessionWasClosed:
					return "Session was closed";
				default:
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}
		/// <summary>
		/// Matching is exact and case-sensitive. For example, "in progress" or "Retried with error"
		/// falls to the default and throws.
		/// </summary>
		private static SharedHelpRequestStatus FriendlyNameToStatus(string name)
		{
			switch (name)
			{
				case "New":
					return SharedHelpRequestStatus.New;
				case "In progress":
					return SharedHelpRequestStatus.InProgress;
				case "Sent back":
					return SharedHelpRequestStatus.SentBack;
				case "Retried":
					return SharedHelpRequestStatus.Retried;
				case "Retried with errors":
					return SharedHelpRequestStatus.RetriedWithError;
				case "Resolved":
					return SharedHelpRequestStatus.Resolved;
				case "Cancelled by administrator":
					return SharedHelpRequestStatus.CancelledByAdministrator;
				case "Cancelled by user":
					return SharedHelpRequestStatus.CancelledByUser;
				case "Session was closed":
					return SharedHelpRequestStatus.SessionWasClosed;
				default:
					throw new ArgumentOutOfRangeException(nameof(name), name, null);
			}
		}
	}
}
