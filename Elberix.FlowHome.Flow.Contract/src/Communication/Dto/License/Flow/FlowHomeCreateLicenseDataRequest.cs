using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    /// <summary>Asks FlowHome for the signed licence data that belongs to a licence key it issued.</summary>
    public class FlowHomeCreateLicenseDataRequest
    {
        public string LicenseKey { get; set; }
        public string FlowServerPath { get; set; }
        public string FlowServerVersion { get; set; }
    }
}
