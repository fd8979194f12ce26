using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerReceivedExecution
    {
        public string ExecutionIdentity { get; set; }
        public string HandoverIdentity { get; set; }
        public bool HasCompletedMachineSequence { get; set; }
    }
}
