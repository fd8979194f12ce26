/*
 * Server record of one workflow execution: execution, handover, process and workflow Guids, dates,
 * status, users, multilanguage title and task name, and public properties packed into a string.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerExecutionInfo
    {
        /// <summary>
        /// Non-nullable, like CreationDate, so an unset value reads as DateTime.MinValue; only
        /// PickUpDate and ExecutionGroupKey can be null.
        /// </summary>
        public DateTime FinishDate { get; set; }
        public string CalculatedProcessIdentity { get; set; }
        public DateTime CreationDate { get; set; }
        public Guid? ExecutionGroupKey { get; set; }
        public Guid ExecutionIdentity { get; set; }
        public string FileName { get; set; }
        public Guid HandoverIdentity { get; set; }
        public string LastUser { get; set; }
        public string LastUserFullName { get; set; }
        public string PackedPublicProperties { get; set; }
        public string PeggedUser { get; set; }
        public DateTime? PickUpDate { get; set; }
        public string ReservedBy { get; set; }
        public SharedExecutionStatus Status { get; set; }
        public Guid WorkflowVersion { get; set; }
        public Guid WorkflowIdentity { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public SharedMultilanguageString TaskName { get; set; }
        public Guid ProcessIdentity { get; set; }
    }
}
