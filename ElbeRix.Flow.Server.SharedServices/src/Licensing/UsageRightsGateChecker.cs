/*
 * Decides whether the license leaves room for one more user of a given type or access level,
 * comparing licensed counts with the current usage counts given at construction. Counted types are
 * refused once current usage reaches the licensed number. Some types only need the license to
 * grant at least one, and unlisted values are allowed.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using ElbeRix.Flow.Communication.DC;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.SharedServices.Licensing
{
    public class UsageRightsGateChecker
    {
        private readonly FlowServerUsageRights licenseUsage;
        private readonly FlowServerUsageRights currentUsage;

        public UsageRightsGateChecker(FlowServerUsageRights licenseUsage, FlowServerUsageRights currentUsage)
        {
            this.licenseUsage = licenseUsage;
            this.currentUsage = currentUsage;
        }

        public bool CanAddUserType(SharedUserType sharedUserType)
        {
            var canAddUserType = true;
            switch (sharedUserType)
            {
                case SharedUserType.Full:
                    // Reaching the limit counts as full. With 10 licensed full users and 10
                    // current ones the result is false; with 9 current it is true.
                    if (this.currentUsage.NumberOfFullUsers >= licenseUsage.NumberOfFullUsers)
                    {
                        canAddUserType = false;
                    }
                    break;
                case SharedUserType.LimitedByWorkflow:
                    // Only the licensed grant count is checked, not current usage, so any license
                    // granting one or more allows another.
                    if (this.licenseUsage.NumberOfLimitedUserWorkflowGrants < 1)
                    {
                        canAddUserType = false;
                    }
                    break;
                case SharedUserType.Machine:
                    if (this.currentUsage.NumberOfMachineUsers >= this.licenseUsage.NumberOfMachineUsers)
                    {
                        canAddUserType = false;
                    }
                    break;
                case SharedUserType.Transaction:
                    if (this.licenseUsage.NumberOfTransactionUsers < 1)
                    {
                        canAddUserType = false;
                    }
                    break;
                case SharedUserType.Portal:
                    if (this.currentUsage.NumberOfPortalUsers >= this.licenseUsage.NumberOfPortalUsers)
                    {
                        canAddUserType = false;
                    }
                    break;
                case SharedUserType.PortalAnonymous:
                    // Anonymous portal users are gated by the licensed transaction user count, the
                    // same test as Transaction.
                    if (this.licenseUsage.NumberOfTransactionUsers < 1)
                    {
                        canAddUserType = false;
                    }
                    break;
                case SharedUserType.Application:
                    // Gated by the licensed application entries rather than by any usage count.
                    canAddUserType = HasLicenseApplicationPackage(licenseUsage.LicenseAppsInfos);
                    break;
                default:
                    // Any user type not listed above is allowed without a check.
                    canAddUserType = true;
                    break;
            }

            return canAddUserType;
        }

        private bool HasLicenseApplicationPackage(IEnumerable<LicenseAppInfo> licenseAppsInfos)
        {
            // Only the first entry decides: the loop returns true if its NumberOfAppUsers is
            // positive and otherwise breaks out to false. An empty list also gives false.
            if (licenseAppsInfos.Any())
            {
                foreach (var licenseAppInfo in licenseAppsInfos)
                {
                    if (licenseAppInfo.NumberOfAppUsers <= 0)
                    {
                        break;
                    }
                    return true;
                }
            }
            return false;
        }

        public bool CanAddAccessLevel(SharedAccessLevel sharedAccessLevel)
        {
            var canAddAccessLevel = true;
            switch (sharedAccessLevel)
            {
                case SharedAccessLevel.Designer:
                    // Same at-limit rule as for user types, applied to designer and administrator
                    // counts; other access levels are not limited.
                    if (this.currentUsage.NumberOfDesignerUsers >= licenseUsage.NumberOfDesignerUsers)
                    {
                        canAddAccessLevel = false;
                    }
                    break;
                case SharedAccessLevel.Administrator:
                    if (this.currentUsage.NumberOfAdministratorUsers >= licenseUsage.NumberOfAdministratorUsers)
                    {
                        canAddAccessLevel = false;
                    }
                    break;
                default:
                    canAddAccessLevel = true;
                    break;
            }

            return canAddAccessLevel;
        }

    }
}
