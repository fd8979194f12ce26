/*
 * Wraps an Office user licence download request that is already serialized to a JSON string.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeDownloadOfflineOfficeUserLicenseRequest
    {
        public string FlowHomeDownloadOfficeUserLicenseRequestJson { get; set; }
    }
}
