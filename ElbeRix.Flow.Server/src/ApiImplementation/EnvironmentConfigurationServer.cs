/*
 * Serves environment administration requests: language maintenance, customer info, license checks,
 * license file exchange and the Flow Home connection details. Each method runs synchronously and
 * returns an already completed Task holding a FlowServerResponse. The language writes log the
 * original exception and then throw a new one that carries only a short message. The license
 * methods call Refresh on the server license before reading its properties. License objects are
 * serialized with BcSerializer so they travel as strings.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Home.Client.License;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Flow.Server.Util;
using ElbeRix.Framework.Json.BackwordCompatibility;
using ElbeRix.Framework.Util;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.License;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    public class EnvironmentConfigurationServer : IEnvironmentConfigurationServer<ServerSitting>, IFlowServerGateway
    {
        private readonly IUsageFileGenerator _usageFileGenerator;
        private readonly ILicenseValidator _licenseValidator;
        /// <summary>
        /// Two loggers are kept: _ncLogger records the language errors, while _logger is handed to
        /// the license download and client helpers.
        /// </summary>
        private readonly INcLogger _ncLogger;
        private readonly IServerConfiguration _serverConfiguration;
        private readonly ILogger _logger;
        private readonly IEnvironmentConfigurationSource _environmentConfigurationSource;
        private readonly EnvironmentInfoService _environmentInfoService;
        private readonly IServerLicense _serverLicense;

        public EnvironmentConfigurationServer(INcLogger ncLogger, IServerConfiguration serverConfiguration, ILicenseValidator licenseValidator, EnvironmentInfoService environmentInfoService, IServerLicense serverLicense, ILogger logger, IEnvironmentConfigurationSource environmentConfigurationSource, IUsageFileGenerator usageFileGenerator)
        {
            _ncLogger = ncLogger;
            _serverConfiguration = serverConfiguration;
            _logger = logger;
            _environmentConfigurationSource = environmentConfigurationSource;
            _licenseValidator = licenseValidator;
            _environmentInfoService = environmentInfoService;
            _serverLicense = serverLicense;
            _usageFileGenerator = usageFileGenerator;
        }

        public Task<FlowServerResponse<System.Collections.Generic.List<SharedLanguage>>> GetLanguages(ServerSitting session)
        {
            return Task.FromResult<FlowServerResponse<System.Collections.Generic.List<SharedLanguage>>>(_environmentConfigurationSource.GetLanguages().ToList());
        }

        public Task<FlowServerResponse<bool?>> RemoveLanguage(ServerSitting session, string code)
        {
            try
            {
                _environmentConfigurationSource.RemoveLanguage(code);
            }
            catch (Exception e)
            {
                _ncLogger.LogError("Exception during executing function RemoveLanguage in EnvironmentConfigurationServer, language code: " + code, e);
                // The original exception goes only to the log. The new exception carries just the
                // language code and no inner exception, so callers never see the underlying cause.
                throw new Exception("Error while trying to remove language for code: " + code);
            }
            return Task.FromResult<FlowServerResponse<bool?>>(true);
        }

        public Task<FlowServerResponse<bool?>> SaveLanguage(ServerSitting session, SharedLanguage language)
        {
            try
            {
                _environmentConfigurationSource.SaveLanguage(language);
            }
            catch (Exception e)
            {
                _ncLogger.LogError("Exception during executing function SaveLanguage in EnvironmentConfigurationServer", e);
                throw new Exception("Error while trying to save language");
            }
            return Task.FromResult<FlowServerResponse<bool?>>(true);
        }
        
        public Task<FlowServerResponse<SharedCustomerExtendedInfo>> GetCustomerExtendedInfo(ServerSitting sitting)
        {
            return Task.FromResult<FlowServerResponse<SharedCustomerExtendedInfo>>(_environmentInfoService.GetCustomerExtendedInfo());
        }

        public Task<FlowServerResponse<System.Collections.Generic.List<SharedLicenseViolation>>> CheckLicence(ServerSitting sitting)
        {
            // Each violation becomes a message and severity pair; an empty list means the
            // validator found no violations.
            return Task.FromResult<FlowServerResponse<System.Collections.Generic.List<SharedLicenseViolation>>>(_licenseValidator.FindLicenseViolations().Select(v => new SharedLicenseViolation { Message = v.Description(), Severity = v.Severity()}).ToList());
        }

        public Task<FlowServerResponse<SharedLicenseInfo>> GetLicenceInfo(ServerSitting sitting)
        {
            // Refresh runs before any property is read, so every field of the result comes from
            // the refreshed state.
            _serverLicense.Refresh();

            // DateTime.MinValue marks a missing date and shows as "----"; any other date is
            // formatted by ToShortDateString in the server's current culture.
            var expirationDate = _serverLicense.LicenseExpirationDate != DateTime.MinValue ? _serverLicense.LicenseExpirationDate.ToShortDateString() : "----";

            // Only the first license error is checked. When it is a renewal notice, its
            // description is appended in parentheses, giving a string shaped like "date
            // (description)".
            if (_serverLicense.LicenseErrors.FirstOrDefault() is LicenseUsageLicenseMustBeRenewed licenseUsageLicenseMustBeRenewed)
            {
                expirationDate = $"{expirationDate} ({licenseUsageLicenseMustBeRenewed.Description()})";
            }

            // Usage rights and usage state are serialized only when present; a null value stays
            // null in the result.
            var flowServerUsageRightsSerialized = _serverLicense.ServerUsageRights != null ? BcSerializer.Serialize(_serverLicense.ServerUsageRights) : null;

            var currentCertificateUsageState = _licenseValidator.GetCurrentCertificateUsageState();
            var flowServerUsageStateSerialized = currentCertificateUsageState.UsageState != null ? BcSerializer.Serialize(currentCertificateUsageState.UsageState) : null;

            // LicenseExists is false only when one of the errors is a LicenseFileReadError, so a
            // license with only other errors still reports as existing; a null license type shows
            // as "----".
            return Task.FromResult<FlowServerResponse<SharedLicenseInfo>>(new SharedLicenseInfo
            {
                LicenseExists = _serverLicense.LicenseErrors.Any(v => v is LicenseFileReadError) == false,
                LicenseType = _serverLicense.LicenseType ?? "----",
                ExpirationDateInfo = expirationDate,
                DomainName = MachineInfo.DomainName,
                MachineName = MachineInfo.MachineName,
                MotherBoardId = MachineInfo.MotherBoardId,
                AzureId = MachineInfo.AzureId,
                FlowServerUsageRightsSerialized = flowServerUsageRightsSerialized,
                FlowServerUsageStateSerialized = flowServerUsageStateSerialized,
                LicenseKey = _serverLicense.LicenseKey,
            });
        }

        public Task<FlowServerResponse<SharedLicenseFilesReadResult>> GetLicenceFiles(ServerSitting sitting)
        {
            // The previous usage file is updated before it is read below, so the returned usage
            // data includes that update.
            this._usageFileGenerator.UpdatePreviousUsageFileIfNeeded();

            var licenseDownloader = new LicenseDownloader(this._logger);
            // The file paths are passed as delegates, so the downloader reads them only when it
            // calls them. Both read results are packed into one LicenseFilesReadResult and
            // serialized to a single string.
            var serializedLicenseFilesReadResult = BcSerializer.Serialize(new LicenseFilesReadResult
            {
                LicenseFileReadResult = licenseDownloader.GetLicenseFileSignedData(() => this._serverLicense.LicenseFilePath),
                UsageFileReadResult = licenseDownloader.GetUsageFileSignedData(() => this._serverLicense.PreviousLicenseUsageFilePath),
            });

            return Task.FromResult<FlowServerResponse<SharedLicenseFilesReadResult>>(new SharedLicenseFilesReadResult
            {
                SerializedLicenseFilesReadResult = serializedLicenseFilesReadResult,
            });
        }

        public Task<FlowServerResponse<bool?>> UpdateLicenceFile(ServerSitting sitting, string licenseFileSignedData)
        {
            var licenseClientHelper = new LicenseClientHelper(this._logger);
            // The signed data overwrites the file at the current license path, and Refresh then
            // runs so later reads happen after the new file is written. The result is always true
            // unless an exception propagates.
            licenseClientHelper.OverrideLicenseFile(licenseFileSignedData, this._serverLicense.LicenseFilePath);
            this._serverLicense.Refresh();

            return Task.FromResult<FlowServerResponse<bool?>>(true);
        }

        public Task<FlowServerResponse<SharedFlowHomeInfo>> GetFlowHomeInfo(ServerSitting sitting)
        {
            // FlowServerVersion is taken from the assembly of the runtime type, so a subclass
            // declared in another assembly would report that assembly's version.
            return Task.FromResult<FlowServerResponse<SharedFlowHomeInfo>>(new SharedFlowHomeInfo
            {
                FlowHomeAddress = _serverConfiguration.FlowHomeAddress,
                FlowServerPath = _serverConfiguration.PhysicalServerAddress,
                ServerTime = _serverConfiguration.ServerTime,
                FlowServerVersion = AssemblyUtil.GetAssemblyVersion(GetType()).ToShared()
            });
        }
    }
}
