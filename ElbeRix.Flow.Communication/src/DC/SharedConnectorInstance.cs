/*
 * Identifies one connector instance by Guid and gives its name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedConnectorInstance
    {
        public Guid InstanceId { get; set; }
        public string InstanceName { get; set; }
    }
}
