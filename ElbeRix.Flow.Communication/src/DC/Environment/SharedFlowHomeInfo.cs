/*
 * Reports the Flow home address, server path, server assembly version and server time.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedFlowHomeInfo
    {
        public string FlowHomeAddress { get; set; }
        public string FlowServerPath { get; set; }
        public SharedAssemblyVersion FlowServerVersion { get; set; }
        public DateTime ServerTime { get; set; }
    }
}
