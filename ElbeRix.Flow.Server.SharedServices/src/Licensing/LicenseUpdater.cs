/*
 * Decides whether the server license needs renewal and, if so, downloads a new one from the home
 * address and writes it over the local license file. DownloadLicenseIfNeeded asks the validator
 * first, refreshes the server license, updates the previous usage file, and then calls the
 * downloader. The method returns true only when signed license data arrived and was written. Every
 * other outcome, including any exception, is logged and returns false.
 */
using ElbeRix.Flow.Home.Client.License;
using ElbeRix.Flow.Server.Services.Licensing;
using ElbeRix.Framework;
using Microsoft.Extensions.Logging;
using System;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    public class LicenseUpdater : ILicenseUpdater
    {
        private ILicenseValidator LicenseValidator { get; }
        private string FlowServerPath { get; }
        private ILogger Logger { get; }
        private NcAssemblyVersion FlowServerVersion { get; }
        
        public LicenseUpdater(IUsageFileGenerator usageFileGenerator,
            ILicenseValidator licenseValidator,

            IServerLicense serverLicense,
            string flowHomeAddress, 
            string flowServerPath, 
            NcAssemblyVersion flowServerVersion,
            ILogger logger)
        {
            this.usageFileGenerator = usageFileGenerator;
            LicenseValidator = licenseValidator;

            this.serverLicense = serverLicense;
            this.flowHomeAddress = flowHomeAddress;
            FlowServerPath = flowServerPath;
            FlowServerVersion = flowServerVersion;
            Logger = logger;
        }

        #region Methods: ILicenseUpdater

        public bool DownloadLicenseIfNeeded()
        {
            const string ActionName = "LICENSE UPDATE";
            try
            {
                if (!LicenseValidator.ShouldLicenseBeUpdated())
                {
                    return false;
                }

                // The license is reloaded here and again after the file is overwritten, so
                // in-memory state matches the file before and after the download.
                serverLicense.Refresh();

                usageFileGenerator.UpdatePreviousUsageFileIfNeeded();
                // The usage file and license paths are passed as lambdas, so they are read when
                // the downloader invokes them rather than at this point. The timestamp is local
                // time.
                var result = new LicenseDownloader(Logger)
                    .DownloadLicense(flowHomeAddress, FlowServerPath, FlowServerVersion, () => serverLicense.PreviousLicenseUsageFilePath,
                             () => serverLicense.LicenseFilePath, DateTime.Now);
                // A missing result, or one with neither error text nor signed data, counts as an
                // empty response. For example, if both strings are null, this logs and returns
                // false.
                if (result == null || (String.IsNullOrEmpty(result.LicenseGenerateErrorOrNull) && String.IsNullOrEmpty(result.LicenseFileSignedDataOrNull)))
                {
                    Logger.LogError($"{ActionName} - empty cloud response");
                    return false;
                }
                // Error text takes precedence: when it is present, nothing is written, even if
                // signed data also came back.
                if (!String.IsNullOrEmpty(result.LicenseGenerateErrorOrNull))
                {
                    Logger.LogError(result.LicenseGenerateErrorOrNull);
                    return false;
                }
                new LicenseClientHelper(Logger).OverrideLicenseFile(result.LicenseFileSignedDataOrNull, serverLicense.LicenseFilePath);
                serverLicense.Refresh();

                return true;
            }
            catch (Exception e)
            {
                Logger.LogError(e, $"{ActionName} ERROR - exception:");
                return false;
            }
        }


        #endregion

        #region Fields

        private readonly IUsageFileGenerator usageFileGenerator;
        private readonly IServerLicense serverLicense;
        private readonly string flowHomeAddress;
        private const string LICENSE_UPDATE = "LICENSE UPDATE";
        #endregion
    }
}
