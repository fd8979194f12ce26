/*
 * Reports to FlowHome the web client endpoint of the installation identified by a licence key.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    public class FlowHomeUpdateWebClientInstallationInfoRequest
    {
        public string LicenseKey { get; set; }
        public string WebClientEndpoint { get; set; }
    }
}
