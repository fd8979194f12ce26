using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringTaskDetails
    {
        public string PublicVariables { get; set; }
        public string Roles { get; set; }
    }
}
