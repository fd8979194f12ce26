/*
 * Sends demo-license and demo-extension requests to the FlowHome license service, and downloads or
 * refreshes the Flow Server license file. Every outcome is reported to the user in a message box.
 * Each public method first fetches the FlowHome info from the admin session on a worker thread. It
 * then uses that info's address, server path, version or server time to build a
 * RemoteLicenseWrapper or LicenseDownloader. The two download methods hand a factory delegate to
 * DownloadLicenseData, which checks the result and writes the signed license data back through
 * UpdateLicenceFile. Exceptions are caught in each public method and shown, not rethrown, so
 * awaiting callers see the task complete normally.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Home.Client.License;
using ElbeRix.Framework.Json.BackwordCompatibility;
using ElbeRix.Framework.DotNet.Log;
using System;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Environment;
using VersionConverter = ElbeRix.Flow.Designer.Util.VersionConverter;

using Elberix.FlowHome.Flow.Contract.License;
namespace ElbeRix.Flow.Designer.Services
{
	/// <summary>
	/// Holds no state; every member is static, and each call builds its own wrapper or downloader
	/// from freshly fetched FlowHome info.
	/// </summary>
	public class LicenseFlowHomeCallerService
	{
        /// <summary>
        /// Asks for a demo license key by mail, picking the Azure or the on-premise request
        /// depending on whether the license info carries an Azure id.
        /// </summary>
        public static async Task SendDemoLicenseRequest(IAdminSession adminSession, SharedLicenseInfo licenseInfo, SharedLicenseCustomer licenseCustomer)
        {
            try
            {
                // GetFlowHomeInfo is wrapped in Task.Run so that the blocking session call does
                // not freeze the UI thread while it waits for the server.
                SharedFlowHomeInfo flowHomeInfo = await Task.Run(() => adminSession.EnvironmentConfigurationSession.GetFlowHomeInfo());

                var remoteLicenseWrapper = new RemoteLicenseWrapper(
                    flowHomeInfo.FlowHomeAddress,
                    NcILogger.Logger
                );


                var response = new Elberix.FlowHome.Flow.Contract.Communication.FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse>();

                // A non-empty AzureId selects the Azure request; null or "" falls back to the
                // on-premise request, which identifies the machine instead.
                if (!String.IsNullOrEmpty(licenseInfo.AzureId))
                {
                    response = GetFlowHomeAskAzureDemoLicenseResponse(licenseCustomer, remoteLicenseWrapper, licenseInfo);
                }
                else
                {
                    response = GetFlowHomeAskOnPremiseDemoLicenseResponse(licenseCustomer, remoteLicenseWrapper, licenseInfo);
                }

                

                // On failure the service's error text is shown on its own line under the generic
                // message, and the success box is skipped.
                if (response.IsFailure)
                {
                    MessageBox.Show("Sending demo license request failed!" + Environment.NewLine + " " + response.Failure.Error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                MessageBox.Show("Request was sussessfully sent! Please, check your mailbox.", "Request sent", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception ex)
            {
                // Catches anything thrown by the steps above, such as fetching the FlowHome info
                // or the remote call, and shows only the exception message.
                MessageBox.Show(ex.Message, "Sending demo license request error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

		/// <summary>
		/// Builds the on-premise request, which sends the customer contact fields plus the
		/// motherboard id, domain name and machine name to identify the installation.
		/// </summary>
		private static Elberix.FlowHome.Flow.Contract.Communication.FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> GetFlowHomeAskOnPremiseDemoLicenseResponse(SharedLicenseCustomer licenseCustomer, RemoteLicenseWrapper remoteLicenseWrapper, SharedLicenseInfo licenseInfo)
		{
			var request = new FlowHomeAskOnPremiseDemoLicenseKeyRequest
			{
				ContactName = licenseCustomer.Name,
				CompanyName = licenseCustomer.Company,
				ContactEmail = licenseCustomer.Email,
				LicenseKeyReceiverEmail = licenseCustomer.LicenseKeyReceiverEmail,
				MotherBoardId = licenseInfo.MotherBoardId,
				DomainName = licenseInfo.DomainName,
				MachineName = licenseInfo.MachineName,
			};

			// The remote call is synchronous and runs on whatever thread called
			// SendDemoLicenseRequest.
			return remoteLicenseWrapper.AskDemoFlowServerLicenseKey(request);
		}

		/// <summary>
		/// Builds the Azure variant, which replaces the machine identifiers with the Azure id while
		/// keeping the same contact fields.
		/// </summary>
		private static Elberix.FlowHome.Flow.Contract.Communication.FlowHomeResponse<FlowHomeAskDemoLicenseKeyResponse> GetFlowHomeAskAzureDemoLicenseResponse(SharedLicenseCustomer licenseCustomer, RemoteLicenseWrapper remoteLicenseWrapper, SharedLicenseInfo licenseInfo)
		{
			var request = new FlowHomeAskAzureDemoLicenseKeyRequest
			{
				ContactName = licenseCustomer.Name,
				CompanyName = licenseCustomer.Company,
				ContactEmail = licenseCustomer.Email,
				LicenseKeyReceiverEmail = licenseCustomer.LicenseKeyReceiverEmail,
				AzureId = licenseInfo.AzureId
			};

			return remoteLicenseWrapper.AskAzureDemoFlowServerLicenseKey(request);
		}

		/// <summary>
		/// Requests an extension of the current demo license; the request carries only the existing
		/// demo license key.
		/// </summary>
		public static async Task ProlongDemoLicense(IAdminSession adminSession, SharedLicenseInfo licenseInfo)
        {
            try
            {
                SharedFlowHomeInfo flowHomeInfo = await Task.Run(() => adminSession.EnvironmentConfigurationSession.GetFlowHomeInfo());

                var remoteLicenseWrapper = new RemoteLicenseWrapper(
                    flowHomeInfo.FlowHomeAddress,
                    NcILogger.Logger
                );

                var request = new FlowHomeAskDemoLicenseExtensionRequest()
                {
                    DemoLicenseKey = licenseInfo.LicenseKey,
                };

                var response = remoteLicenseWrapper.AskDemoServerLicenseExtension(request);

                // A non-failure response only means the request was accepted; the user is told a
                // reply will come by email.
                if (response.IsFailure)
                {
                    MessageBox.Show("Sending prolong demo license request failed!" + Environment.NewLine + " " + response.Failure.Error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);        
                    return;
                }
                
                MessageBox.Show("Request was sussessfully sent! You will receive an email with a response as soon as possible.", "Request sent", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Sending prolong demo license request error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates demo license data from the FlowHome address, the converted server version and
        /// the given key, without the server path that the customer variant uses, then stores it
        /// through DownloadLicenseData.
        /// </summary>
        public static async Task DownloadDemoLicenseData(IAdminSession adminSession, string licenseKey)
        {
            try
            {
                SharedFlowHomeInfo flowHomeInfo = await Task.Run(() => adminSession.EnvironmentConfigurationSession.GetFlowHomeInfo());

                // The lambda captures flowHomeInfo and licenseKey; it is not run here but is
                // invoked inside DownloadLicenseData.
                await DownloadLicenseData(adminSession,
                    () => new LicenseDownloader(NcILogger.Logger).CreateDemoFlowServerLicenseData(
                        flowHomeInfo.FlowHomeAddress,
                        VersionConverter.ToNc(flowHomeInfo.FlowServerVersion),
                        licenseKey
                    ));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Create demo license data error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Same flow as the demo download, except that the customer license data also needs the
        /// Flow Server path.
        /// </summary>
        public static async Task DownloadCustomerLicense(IAdminSession adminSession, string licenseKey)
        {

            try
            {

                SharedFlowHomeInfo flowHomeInfo = await Task.Run(() => adminSession.EnvironmentConfigurationSession.GetFlowHomeInfo());

                await DownloadLicenseData(adminSession,
                    () => new LicenseDownloader(NcILogger.Logger).CreateCustomerFlowServerLicenseData(
                        flowHomeInfo.FlowHomeAddress,
                        flowHomeInfo.FlowServerPath,
                        VersionConverter.ToNc(flowHomeInfo.FlowServerVersion),
                        licenseKey
                    ));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Create customer license data error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Refreshes an existing customer license. It reads the current license and usage files
        /// from the server, deserializes them, and sends them with the server time to the
        /// downloader. The returned signed data is then written back to the server.
        /// </summary>
        public static async Task UpdateCustomerLicense(IAdminSession adminSession)
        {
            try
            {
                SharedFlowHomeInfo flowHomeInfo = await Task.Run(() => adminSession.EnvironmentConfigurationSession.GetFlowHomeInfo());

                SharedLicenseFilesReadResult serializedLicenseFilesReadResult = await adminSession.EnvironmentConfigurationSession.GetLicenceFiles();

                // The ?. covers both a null result object and a null serialized payload; either
                // case stops with an error before deserialization is attempted.
                if (serializedLicenseFilesReadResult?.SerializedLicenseFilesReadResult == null)
                {
                    MessageBox.Show(
                        "Unable to load license files from Flow Server.",
                        "Update license error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );
                    return;
                }

                // The payload is a serialized string and is turned back into the contract's
                // LicenseFilesReadResult, which holds both the usage and the license file read
                // results.
                Elberix.FlowHome.Flow.Contract.License.LicenseFilesReadResult licenseFilesReadResult = BcSerializer.Deserialize<Elberix.FlowHome.Flow.Contract.License.LicenseFilesReadResult>(serializedLicenseFilesReadResult.SerializedLicenseFilesReadResult);

                LicenseDownloadResult licenseDownloadResult = new LicenseDownloader(NcILogger.Logger)
                    .DownloadLicense(
                        flowHomeInfo.FlowHomeAddress,
                        flowHomeInfo.FlowServerPath,
                        VersionConverter.ToNc(flowHomeInfo.FlowServerVersion),
                        licenseFilesReadResult.UsageFileReadResult,
                        licenseFilesReadResult.LicenseFileReadResult,
                        flowHomeInfo.ServerTime,
                        false
                );

                // A generation error takes precedence; only when there is none is the signed data
                // checked, so a result carrying both shows the error.
                if (!String.IsNullOrEmpty(licenseDownloadResult.LicenseGenerateErrorOrNull))
                {
                    MessageBox.Show(licenseDownloadResult.LicenseGenerateErrorOrNull, "Update license error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // No error text and no signed data is reported as an unknown error, because
                // nothing could be saved.
                if (String.IsNullOrEmpty(licenseDownloadResult.LicenseFileSignedDataOrNull))
                {
                    MessageBox.Show("Unknown error", "Update license error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                bool? updateLicenceSuccess = await Task.Run(() => adminSession.EnvironmentConfigurationSession.UpdateLicenceFile(licenseDownloadResult.LicenseFileSignedDataOrNull));
                // The nullable result counts as success only when it is exactly true; null and
                // false both show the server-save error.
                if (updateLicenceSuccess == null || updateLicenceSuccess == false)
                {
                    MessageBox.Show(
                        "Server error",
                        "License was downloaded successfully from Elberix Cloud, but there was an error when license file was save on Flow Server.",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }

                MessageBox.Show("License saved!", "Create license", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Update customer license error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs the given factory synchronously on the calling thread, then checks the result in
        /// the same order as UpdateCustomerLicense. It has no try block of its own, so exceptions
        /// from the factory or the save reach the caller's catch.
        /// </summary>
        private static async Task DownloadLicenseData(IAdminSession adminSession, Func<LicenseDownloadResult> downloadLicenseDataFunc)
        {
            LicenseDownloadResult licenseDownloadResult = downloadLicenseDataFunc();

            if (!String.IsNullOrEmpty(licenseDownloadResult.LicenseGenerateErrorOrNull))
            {
                MessageBox.Show(licenseDownloadResult.LicenseGenerateErrorOrNull, "Create license error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (String.IsNullOrEmpty(licenseDownloadResult.LicenseFileSignedDataOrNull))
            {
                MessageBox.Show("Unknown error", "Download license error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only non-empty signed data reaches this point; it is pushed to the Flow Server on a
            // worker thread, because the session call blocks.
            bool? updateLicenceSuccess = await Task.Run(() => adminSession.EnvironmentConfigurationSession.UpdateLicenceFile(licenseDownloadResult.LicenseFileSignedDataOrNull));
            if (updateLicenceSuccess == null || updateLicenceSuccess == false)
            {
                MessageBox.Show(
                    "Server error",
                    "License was downloaded successfully from ElbeRix Cloud, but there was an error when license file was save on Flow Server.",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show("License saved!", "Create license", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
