/*
 * Reports to FlowHome the Portal2 endpoint of the installation identified by a licence key.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    public class FlowHomeUpdatePortal2InstallationInfoRequest
    {
        public string LicenseKey { get; set; }
        public string Portal2Endpoint { get; set; }
    }
}
