using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    /// <summary>What FlowHome sends for a licence download: the signed licence data, or why none was generated.</summary>
    public class FlowHomeDownloadLicenseRequest
    {
        public string FlowServerPath { get; set; }
        public string FlowServerVersion { get; set; }
        public string UsageFileSignedData { get; set; }
        public string LicenseFileSignedData { get; set; }
        public DateTime ServerTime { get; set; }
        public bool IsAutomatic { get; set; }
    }
}
