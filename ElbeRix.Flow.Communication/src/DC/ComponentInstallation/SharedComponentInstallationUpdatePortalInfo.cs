/*
 * Carries one endpoint address for the portal component.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ComponentInstallation
{
    public class SharedComponentInstallationUpdatePortalInfo
    {
        public string PortalEndpoint { get; set; }
    }
}
