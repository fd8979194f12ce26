/*
 * One instance of a monitored application, with string identities, a start time, an optional end
 * time and its public property values keyed by name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringApplicationInstance
    {
        public string BackgroundColor { get; set; }
        public string WorkflowIdentity { get; set; }
        public DateTime? EndTimeOrNull { get; set; }
        public string InstanceIdenfier { get; set; }
        public Dictionary<string, string> PublicProperties { get; set; }
        public DateTime StartTime { get; set; }
    }
}
