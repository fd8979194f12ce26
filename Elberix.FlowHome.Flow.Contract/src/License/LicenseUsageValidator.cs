/*
 * Both checks collect violation reasons into a new list and return it, and an empty list means
 * none were found. Neither throws on missing data: absent contents or rights produce a single
 * read-error reason and end the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.License.Interfaces;

namespace Elberix.FlowHome.Flow.Contract.License
{
    /// <summary>Checks a certificate against the clock and this installation, and measured usage against the rights.</summary>
    public class LicenseUsageValidator : ILicenseUsageValidator
    {
        public List<LicenseViolationReason> ValidateSensitiveData<T>(LicenseContents<T> contents, DateTime now, string machineName, string domainName,
            string motherBoardId, string azureId, string serverAddress) where T : new()
        {
            var result = new List<LicenseViolationReason>();
            if (contents == null)
            {
                result.Add(new LicenseFileReadError());
                return result;
            }
            // Expiry and renewal are exclusive: an expiration 20 days after now must be renewed,
            // 40 days after adds nothing, and one day before now is expired.
            if (contents.ExpirationDate < now)
                result.Add(new LicenseExpired { ExpirationDate = contents.ExpirationDate });
            else if (contents.ExpirationDate < now.AddDays(30))
                result.Add(new LicenseUsageLicenseMustBeRenewed { ExpirationDate = contents.ExpirationDate });
            // The five identity checks add at most one LicenseNotForThisInstallation, however many
            // fields differ, and it can appear alongside an expiry reason.
            if (!Matches(contents.MachineName, machineName) || !Matches(contents.DomainName, domainName) || !Matches(contents.MotherBoardId, motherBoardId)
                || !Matches(contents.AzureId, azureId) || !Matches(contents.ServerAddress, serverAddress))
                result.Add(new LicenseNotForThisInstallation());
            return result;
        }

        /// <summary>
        /// An empty licensed value matches any actual value, so the licence is not bound to that
        /// field; otherwise the comparison ignores case.
        /// </summary>
        private static bool Matches(string licensed, string actual) => string.IsNullOrEmpty(licensed) || string.Equals(licensed, actual, StringComparison.OrdinalIgnoreCase);

        public List<LicenseViolationReason> ValidateFlowServerLicenseUsage(LicenseUsage<FlowServerUsageRights> usage)
        {
            var result = new List<LicenseViolationReason>();
            var rights = usage?.LicenseCertificate?.Contents?.UsageRights;
            if (rights == null)
            {
                // Prefers the certificate's own read error, so the reason says why the contents
                // were missing.
                result.Add(usage?.LicenseCertificate?.ReadError ?? new LicenseFileReadError());
                return result;
            }
            // Missing usage state is checked as a default-constructed rights object.
            var used = usage.CertificateUsageState?.UsageState ?? new FlowServerUsageRights();
            void Check(string what, int usedCount, int licensed)
            {
                // Only usage above the licensed count is a violation: 5 used of 5 passes, while 6
                // of 5 adds one reason.
                if (usedCount > licensed) result.Add(new LicenseUsageExceeded { What = what, Used = usedCount, Licensed = licensed });
            }
            Check("full users", used.NumberOfFullUsers, rights.NumberOfFullUsers);
            Check("machine users", used.NumberOfMachineUsers, rights.NumberOfMachineUsers);
            Check("portal users", used.NumberOfPortalUsers, rights.NumberOfPortalUsers);
            Check("transaction users", used.NumberOfTransactionUsers, rights.NumberOfTransactionUsers);
            Check("workflow user grants", used.NumberOfLimitedUserWorkflowGrants, rights.NumberOfLimitedUserWorkflowGrants);
            Check("designer users", used.NumberOfDesignerUsers, rights.NumberOfDesignerUsers);
            Check("administrator users", used.NumberOfAdministratorUsers, rights.NumberOfAdministratorUsers);
            foreach (var app in used.LicenseAppsInfos ?? new List<LicenseAppInfo>())
            {
                // Apps are matched by AppId, taking the first licensed entry with that id.
                var licensedApp = rights.LicenseAppsInfos?.FirstOrDefault(a => a.AppId == app.AppId);
                // An app missing from the rights counts as 0 licensed, so 3 users of it report
                // Used 3, Licensed 0.
                Check("users of " + app.AppName, app.NumberOfAppUsers, licensedApp?.NumberOfAppUsers ?? 0);
            }
            return result;
        }
    }
}
