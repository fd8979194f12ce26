/*
 * Reports a server installation to FlowHome by licence key. It gives the server endpoint, the Flow
 * version, whether the installation is on premise, and one entry per connector.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    public class FlowHomeUpdateServerInstallationInfoRequest
    {
        public List<ServerInstallationConnectorInfo> ConnectorInfos { get; set; }
        public string FlowVersion { get; set; }
        public bool InstallationOnPremise { get; set; }
        public string LicenseKey { get; set; }
        public string ServerEndpoint { get; set; }
    }
}
