/*
 * Carries one endpoint address for the Portal2 component.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ComponentInstallation
{
    public class SharedComponentInstallationUpdatePortal2Info
    {
        public string Portal2Endpoint { get; set; }
    }
}
