/*
 * Builds FlowHome licence requests and posts them through the static Post of FlowHomeRemoteClient,
 * since this class holds no address of its own. The file-path overload reads the current licence
 * and usage files, sending missing ones as null, and marks the request automatic. Every method
 * returns a LicenseDownloadResult; ToResult folds a failed call into its error text, so no method
 * throws for transport or service errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElbeRix.Framework;
using Elberix.FlowHome.Flow.Contract.Communication;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;
using Microsoft.Extensions.Logging;

namespace ElbeRix.Flow.Home.Client.License
{
    /// <summary>Downloads a licence from FlowHome in exchange for the current licence and usage data.</summary>
    public class LicenseDownloader
    {
        private readonly ILogger _logger;

        public LicenseDownloader(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Paths are passed as functions and resolved only when the data is read, at download time.
        /// </summary>
        public string GetLicenseFileSignedData(Func<string> licenseFilePath) => ReadOrNull(licenseFilePath());

        public string GetUsageFileSignedData(Func<string> usageFilePath) => ReadOrNull(usageFilePath());

        private string ReadOrNull(string path)
        {
            try
            {
                // An empty path or absent file gives null, which is sent to FlowHome as no data
                // rather than failing the request.
                return !string.IsNullOrEmpty(path) && File.Exists(path) ? File.ReadAllText(path) : null;
            }
            catch (Exception ex)
            {
                // Read errors such as denied access are logged and also give null, so the download
                // still goes ahead.
                _logger?.LogError(ex, "Reading {0} failed", path);
                return null;
            }
        }

        /// <summary>
        /// This overload always sends isAutomatic as true; callers who pass the data themselves
        /// choose the flag.
        /// </summary>
        public LicenseDownloadResult DownloadLicense(string flowHomeAddress, string flowServerPath, NcAssemblyVersion flowServerVersion,
            Func<string> usageFilePath, Func<string> licenseFilePath, DateTime serverTime) =>
            DownloadLicense(flowHomeAddress, flowServerPath, flowServerVersion, GetUsageFileSignedData(usageFilePath), GetLicenseFileSignedData(licenseFilePath), serverTime, true);

        /// <summary>Asks FlowHome for a licence; a failed call comes back as the generation error.</summary>
        public LicenseDownloadResult DownloadLicense(string flowHomeAddress, string flowServerPath, NcAssemblyVersion flowServerVersion,
            string usageFileSignedData, string licenseFileSignedData, DateTime serverTime, bool isAutomatic)
        {
            // A null version is sent as a null FlowServerVersion instead of throwing.
            var response = FlowHomeRemoteClient.Post<LicenseDownloadResult>(flowHomeAddress, _logger, "DownloadLicense", new FlowHomeDownloadLicenseRequest
            {
                FlowServerPath = flowServerPath,
                FlowServerVersion = flowServerVersion?.VersionInfo,
                UsageFileSignedData = usageFileSignedData,
                LicenseFileSignedData = licenseFileSignedData,
                ServerTime = serverTime,
                IsAutomatic = isAutomatic
            });
            return ToResult(response);
        }

        /// <summary>Asks FlowHome for the licence data of a demo licence key.</summary>
        public LicenseDownloadResult CreateDemoFlowServerLicenseData(string flowHomeAddress, NcAssemblyVersion flowServerVersion, string demoLicenseKey) =>
            ToResult(FlowHomeRemoteClient.Post<LicenseDownloadResult>(flowHomeAddress, _logger, "CreateDemoFlowServerLicenseData", new FlowHomeCreateLicenseDataRequest
            {
                LicenseKey = demoLicenseKey,
                FlowServerVersion = flowServerVersion?.VersionInfo
            }));

        /// <summary>Asks FlowHome for the licence data of a customer licence key for this Flow Server.</summary>
        public LicenseDownloadResult CreateCustomerFlowServerLicenseData(string flowHomeAddress, string flowServerPath, NcAssemblyVersion flowServerVersion, string licenseKey) =>
            ToResult(FlowHomeRemoteClient.Post<LicenseDownloadResult>(flowHomeAddress, _logger, "CreateCustomerFlowServerLicenseData", new FlowHomeCreateLicenseDataRequest
            {
                LicenseKey = licenseKey,
                FlowServerPath = flowServerPath,
                FlowServerVersion = flowServerVersion?.VersionInfo
            }));

        /// <summary>
        /// On success the Result is returned as FlowHome sent it; on failure a new result carries
        /// only the error text, leaving the licence data null.
        /// </summary>
        private static LicenseDownloadResult ToResult(FlowHomeResponse<LicenseDownloadResult> response) =>
            response.IsSuccess ? response.Result : new LicenseDownloadResult { LicenseGenerateErrorOrNull = response.Failure.Error };
    }
}
