/*
 * Identifies a received execution by execution and handover Guids, with a
 * completed-machine-sequence flag.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerReceivedExecution
    {
        public Guid ExecutionIdentity { get; set; }
        public Guid HandoverIdentity { get; set; }
        public bool HasCompletedMachineSequence { get; set; }
    }
}
