/*
 * Carries one endpoint address for the web client component.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ComponentInstallation
{
    public class SharedComponentInstallationUpdateWebClientInfo
    {
        public string WebClientEndpoint { get; set; }
    }
}
