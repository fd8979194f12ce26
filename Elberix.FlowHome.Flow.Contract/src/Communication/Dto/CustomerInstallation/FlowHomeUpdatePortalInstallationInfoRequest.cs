/*
 * Reports to FlowHome the portal endpoint of the installation identified by a licence key.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    public class FlowHomeUpdatePortalInstallationInfoRequest
    {
        public string LicenseKey { get; set; }
        public string PortalEndpoint { get; set; }
    }
}
