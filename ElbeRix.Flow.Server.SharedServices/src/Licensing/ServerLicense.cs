/*
 * Loads the Flow Server license certificate from a License folder under the storage path and
 * exposes its parsed fields plus the violations found for this machine. The constructor creates
 * the folder, runs the license file migration from the application's own License folder, then
 * calls Refresh. Refresh reads the certificate, validates it and fills the properties. Refresh is
 * public and rereads the file on each call. Usage rights are exposed only while no server-critical
 * violation is recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElbeRix.Flow.Server.Services.Licensing;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Framework.DotNet.Storage;
using Elberix.FlowHome.Flow.Contract.License;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.License.Interfaces;
using Elberix.FlowHome.Flow.Contract.License.Extensions;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    /// <summary>
    /// ServerLicense keeps information of Flow Server License and server usage
    /// </summary>
    public class ServerLicense : IServerLicense
    {
        //PROPERTIES
        public string LicenseFilePath => Path.Combine(this.LicenseFileDirectory, LicenseConfiguration.LicenseFileName);

        /// <summary>
        /// The usage file paths sit in the same License folder; UsageFileGenerator reads and
        /// overwrites them.
        /// </summary>
        public string CurrentLicenseUsageFilePath => Path.Combine(LicenseFileDirectory, LicenseConfiguration.CurrentLicenseUsageFileName);

        public string PreviousLicenseUsageFilePath => Path.Combine(LicenseFileDirectory, LicenseConfiguration.PreviousLicenseUsageFileName);

        public FlowServerUsageRights ServerUsageRights { get; private set; }

        public DateTime LicenseExpirationDate { get; private set; }

        public List<LicenseViolationReason> LicenseErrors { get; private set; }

        public string LicenseType { get; private set; }

        public bool IsCustomerLicense { get; private set; }

        public int LicenseId { get; private set; }

        public Guid InstallationKey { get; private set; }

        public string LicenseKey { get; private set; }

        private string LicenseFileDirectory { get; }

        private string FlowServerPath { get; }

        private string FlowServerStoragePath { get; }
        private ILicenseFileMigration LicenseFileMigration { get; }

        private IFileManager FileManager { get; }

        private ILicenseCertificateFileReader LicenseCertificateFileReader { get; }

        private ILicenseUsageValidator LicenseUsageValidator { get; }

        //CTOR
        public ServerLicense(string physicalServerAddress, string flowServerStoragePath, ILicenseFileMigration licenseFileMigration
            , IFileManager fileManager, ILicenseCertificateFileReader licenseCertificateFileReader, ILicenseUsageValidator licenseUsageValidator)
        {
            LicenseFileMigration = licenseFileMigration;
            FlowServerPath = physicalServerAddress;
            FlowServerStoragePath = flowServerStoragePath;
            FileManager = fileManager;
            LicenseCertificateFileReader = licenseCertificateFileReader;
            LicenseUsageValidator = licenseUsageValidator;
            // The folder is created before migration targets it and before Refresh reads the
            // license path inside it.
            this.LicenseFileDirectory = Path.Combine(this.FlowServerStoragePath, @"License");
            this.FileManager.EnsureDirectoryExists(this.LicenseFileDirectory);
            this.LicenseFileMigration.MigrateLicenseFileIfNeeded(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"License"), this.LicenseFileDirectory);
            Refresh();
        }


        public void Refresh()
        {
            var licenseCertificateRaw = GetLicenseCertificate();
            // A new list is built on each refresh, so errors from an earlier read do not carry
            // over.
            this.LicenseErrors = new List<LicenseViolationReason>();
            // A read error skips validation entirely, since there are no contents to check.
            if (licenseCertificateRaw.ReadError != null)
            {
                this.LicenseErrors.Add(licenseCertificateRaw.ReadError);
            }
            else
            {
                // Validation compares the contents against the current local time, this machine's
                // identifiers and the server path.
                this.LicenseErrors.AddRange(this.LicenseUsageValidator.ValidateSensitiveData(licenseCertificateRaw.Contents, 
                    DateTime.Now, 
                    MachineInfo.MachineName,
                    MachineInfo.DomainName,
                    MachineInfo.MotherBoardId,
                    MachineInfo.AzureId,
                    this.FlowServerPath));
            }
            // Missing contents fall back to MinValue, a null type and key, id -1 and an empty
            // installation key.
            this.LicenseExpirationDate = licenseCertificateRaw.Contents?.ExpirationDate ?? DateTime.MinValue;
            this.LicenseType = licenseCertificateRaw.Contents?.LicenseType;
            this.LicenseKey = licenseCertificateRaw.Contents?.Key;
            this.LicenseId = licenseCertificateRaw.Contents?.Id ?? -1;
            this.InstallationKey = licenseCertificateRaw.Contents?.InstallationKey ?? Guid.Empty;
            this.IsCustomerLicense = licenseCertificateRaw.Contents.IsCustomer();
            // This must follow the LicenseErrors update, because CriticalViolationsOrNull reads
            // that list. Any server-critical error leaves ServerUsageRights null.
            this.ServerUsageRights = this.CriticalViolationsOrNull() == null ? licenseCertificateRaw.Contents?.UsageRights : null;
        }

        public LicenseCertificateFile<FlowServerUsageRights> GetLicenseCertificate()
        {
            var licenseCertificateRaw = this.LicenseCertificateFileReader
                .GetLicenseCertificateFromFilePath<FlowServerUsageRights>(this.LicenseFilePath);
            
            // A null result, or one with neither contents nor error, becomes a file carrying a
            // LicenseFileReadError. The returned object is therefore never null and has either
            // contents or a read error.
            if (licenseCertificateRaw == null || licenseCertificateRaw.Contents == null && licenseCertificateRaw.ReadError == null)
            {
                licenseCertificateRaw = new LicenseCertificateFile<FlowServerUsageRights>()
                {
                    ReadError = new LicenseFileReadError()
                };
            }
            return licenseCertificateRaw;
        }

        public LicenseViolationReason CriticalViolationsOrNull() => LicenseErrors.FirstOrDefault(v => v.IsServerCritical());
        
        /// <summary>
        /// True unless the last Refresh recorded a LicenseFileReadError; other violations do not
        /// affect it.
        /// </summary>
        public bool LicenseExist() => LicenseErrors.FirstOrDefault(v => v is LicenseFileReadError) == null;
    }

}
