/*
 * Describes one workflow execution: handover and execution Guids, optional group and process keys,
 * status, workflow header, titles, user and date details, push-notification settings, roles and
 * packed public properties. The empty constructor leaves everything at its default, and the full
 * constructor assigns each argument to its matching property without any checks.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedExecutionInfo
    {
        public Guid VersionIdentifier { get; set; }
        public SharedExecutionInfo()
        {
        }

        /// <summary>
        /// Arguments are positional and many share a type (three multilanguage strings, several
        /// plain strings and Guids), so a mistake in their order compiles. rolesOrNull may be null;
        /// it is stored as given and is neither copied nor enumerated here.
        /// </summary>
        public SharedExecutionInfo(Guid handoverIdentity, Guid executionIdentity, Guid? executionGroupKey, Guid? processIdentity, SharedExecutionStatus status,
            SharedWorkflowHeader workflowHeader, SharedMultilanguageString title, SharedMultilanguageString taskName, string lastUser, string lastUserFullName, DateTime creationDate, DateTime? pickUpDate,
            string peggedUser, bool shouldSendGroupPushNotification, SharedMultilanguageString groupPushNotification, IEnumerable<string> rolesOrNull,
            PackedContent publicProperties, string calculatedProcessIdentity)
        {
            HandoverIdentity = handoverIdentity;
            ExecutionIdentity = executionIdentity;
            ExecutionGroupKey = executionGroupKey;
            ProcessIdentity = processIdentity;
            Status = status;
            WorkflowHeader = workflowHeader;
            Title = title;
            TaskName = taskName;
            LastUser = lastUser;
            LastUserFullName = lastUserFullName;
            CreationDate = creationDate;
            PickUpDate = pickUpDate;
            PeggedUser = peggedUser;
            ShouldSendGroupPushNotification = shouldSendGroupPushNotification;
            GroupPushNotification = groupPushNotification;
            RolesOrNull = rolesOrNull;
            PublicProperties = publicProperties;
            CalculatedProcessIdentity = calculatedProcessIdentity;
        }

        public Guid HandoverIdentity { get; set; }
        public Guid ExecutionIdentity { get; set; }
        /// <summary>
        /// Nullable, so a missing group or process key is null rather than Guid.Empty.
        /// </summary>
        public Guid? ExecutionGroupKey { get; set; }
        public Guid? ProcessIdentity { get; set; }
        public SharedExecutionStatus Status { get; set; }
        public SharedWorkflowHeader WorkflowHeader { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public SharedMultilanguageString TaskName { get; set; }
        public string LastUser { get; set; }
        public string LastUserFullName { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Null when no pick-up date is set, whereas CreationDate always holds a value.
        /// </summary>
        public DateTime? PickUpDate { get; set; }
        public string PeggedUser { get; set; }
        public bool ShouldSendGroupPushNotification { get; set; }
        public SharedMultilanguageString GroupPushNotification { get; set; }
        /// <summary>
        /// Readers must handle null and an empty sequence as two different states.
        /// </summary>
        public IEnumerable<string> RolesOrNull { get; set; }
        public PackedContent PublicProperties { get; set; }
        /// <summary>
        /// A string, unlike the Guid? ProcessIdentity, so it can hold any text.
        /// </summary>
        public string CalculatedProcessIdentity { get; set; }
    }
}
