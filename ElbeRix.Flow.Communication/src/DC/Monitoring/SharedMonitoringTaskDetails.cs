/*
 * Extra details of one monitored task: its public variables as name–value strings and a list of
 * roles.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringTaskDetails
    {
        public Dictionary<string, string> PublicVariables { get; set; }
        public List<SharedRole> Roles { get; set; }
    }
}
