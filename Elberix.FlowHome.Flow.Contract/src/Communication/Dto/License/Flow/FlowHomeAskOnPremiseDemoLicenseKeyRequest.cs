/*
 * Asks FlowHome for a demo licence key for an on-premise installation. The installation is
 * identified by machine name, domain and motherboard id, and the request adds company and contact
 * details and the address to send the key to.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeAskOnPremiseDemoLicenseKeyRequest
    {
        public string CompanyName { get; set; }
        public string ContactEmail { get; set; }
        public string ContactName { get; set; }
        public string DomainName { get; set; }
        public string LicenseKeyReceiverEmail { get; set; }
        public string MachineName { get; set; }
        public string MotherBoardId { get; set; }
    }
}
