using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    /// <summary>
    /// Gives the file paths, identity, usage rights and violations of the installed licence.
    /// </summary>
    public interface IServerLicense
    {
        string LicenseFilePath { get; }

        string CurrentLicenseUsageFilePath { get; }

        string PreviousLicenseUsageFilePath { get; }

        /// <summary>
        /// Compiled license validation errors
        /// </summary>
        List<LicenseViolationReason> LicenseErrors { get; }

        DateTime LicenseExpirationDate { get; }

        int LicenseId { get; }

        Guid InstallationKey { get; }

        string LicenseKey { get; }

        string LicenseType { get; }

        bool IsCustomerLicense { get; }

        FlowServerUsageRights ServerUsageRights { get; }

        /// <summary>
        /// Returns the first license violation reason that is of the critical type, or null if none was found.
        /// </summary>
        /// <returns></returns>
        LicenseViolationReason CriticalViolationsOrNull();
        LicenseCertificateFile<FlowServerUsageRights> GetLicenseCertificate();
        /// <summary>
        /// Callers should check this before reading licence values.
        /// </summary>
        bool LicenseExist();
        void Refresh();
    }
}
