/*
 * Posts an Office user licence request to FlowHome and flattens the response into a
 * LicenseDownloadResult.
 */
using System;
using System.Collections.Generic;
using Elberix.FlowHome.Flow.Contract.Communication;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office;
using Microsoft.Extensions.Logging;

namespace ElbeRix.Flow.Home.Client.License
{
    /// <summary>Asks FlowHome for Office (connector) user licences.</summary>
    public class RemoteOfficeLicenseWrapper : FlowHomeRemoteClient
    {
        public RemoteOfficeLicenseWrapper(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
        {
        }

        public LicenseDownloadResult OfflineDownloadOfficeUserLicenseData(FlowHomeDownloadOfflineOfficeUserLicenseRequest request)
        {
            var response = Post<LicenseDownloadResult>("OfflineDownloadOfficeUserLicenseData", request);
            // A failed call, including a transport error caught by the base, comes back with
            // LicenseGenerateErrorOrNull holding the failure text, so callers inspect the result
            // rather than catch exceptions.
            return response.IsSuccess ? response.Result : new LicenseDownloadResult { LicenseGenerateErrorOrNull = response.Failure.Error };
        }
    }
}
