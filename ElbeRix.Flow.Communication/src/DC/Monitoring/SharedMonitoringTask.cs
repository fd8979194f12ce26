/*
 * One task row for monitoring: creation, run and waiting times, assignee, status, and the process,
 * handover and workflow it belongs to. Application and TaskName are string dictionaries, and
 * WorkStarted and WorkFinished are strings, not dates.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringTask
    {
        public DateTime Created { get; set; }
        public DateTime RunTime { get; set; }
        public DateTime WaitingTime { get; set; }
        public Dictionary<string, string> Application { get; set; }
        public string Assignee { get; set; }
        public string CalculatedProcessIdentity { get; set; }
        public string HandoverIdentity { get; set; }
        public string ProcessIdentity { get; set; }
        public string Status { get; set; }
        public Dictionary<string, string> TaskName { get; set; }
        public string WorkFinished { get; set; }
        public string WorkStarted { get; set; }
        public string BackgroundColor { get; set; }
        public Guid WorkflowIdentity { get; set; }
    }
}
