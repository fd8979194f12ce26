/*
 * Asks FlowHome for a demo licence key for an Azure installation. It gives the Azure id, company
 * and contact details, and the address to send the key to.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeAskAzureDemoLicenseKeyRequest
    {
        public string AzureId { get; set; }
        public string CompanyName { get; set; }
        public string ContactEmail { get; set; }
        public string ContactName { get; set; }
        public string LicenseKeyReceiverEmail { get; set; }
    }
}
