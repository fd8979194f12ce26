/*
 * Server configuration for clients; it carries only the ForceLogin flag.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration.Configuration
{
    public class SharedServerConfiguration
    {
        public bool ForceLogin { get; set; }
    }
}
