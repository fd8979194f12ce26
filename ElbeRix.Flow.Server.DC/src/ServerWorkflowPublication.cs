/*
 * Holds two settable Guids, Identity and Version, with no other behaviour.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerWorkflowPublication
    {
        public Guid Identity { get; set; }
        public Guid Version { get; set; }
    }
}
