/*
 * Turns the serialized license data in a SharedLicenseInfo into display rows for the admin license
 * view. Two helpers use BcSerializer to deserialize the license's usage rights and its current
 * usage state into FlowServerUsageRights objects. The list builders then map those objects to
 * name/value rows, setting licensed counts against used counts for user types and applications.
 * The class holds no state, so the methods can run in any order, but the list builders expect
 * non-null rights objects.
 */
using System.Collections.Generic;
using System.Linq;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Services;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Framework.Json.BackwordCompatibility;

namespace ElbeRix.Flow.Designer.Controls.Admin
{
    internal class AdminContentLicensing
    {
        /// <summary>
        /// Returns null when licenseInfo is null or its serialized rights string is null or empty.
        /// Otherwise it returns a freshly deserialized object, so each call parses the string
        /// again.
        /// </summary>
        public static FlowServerUsageRights GetServerUsageRights(SharedLicenseInfo licenseInfo)
        {
            if (!string.IsNullOrEmpty(licenseInfo?.FlowServerUsageRightsSerialized))
                return BcSerializer.Deserialize<FlowServerUsageRights>(licenseInfo.FlowServerUsageRightsSerialized);
            return null;
        }

        /// <summary>
        /// Reads the usage state string instead of the rights string and deserializes it into the
        /// same FlowServerUsageRights type, so its counters can be paired with the licensed ones.
        /// Returns null when licenseInfo is null or carries no serialized rights.
        /// </summary>
        public static FlowServerUsageRights GetCurrentUsageRights(SharedLicenseInfo licenseInfo)
        {
            if (!string.IsNullOrEmpty(licenseInfo?.FlowServerUsageRightsSerialized))
                return BcSerializer.Deserialize<FlowServerUsageRights>(licenseInfo.FlowServerUsageStateSerialized);
            return null;
        }

        /// <summary>
        /// Builds seven rows in a fixed order, with each flag rendered as the text "Yes" or "No".
        /// usageRights must not be null, since every flag is read without a check.
        /// </summary>
        public static List<ClientsLicenseInfo> CreateClientLicenseInfoList(FlowServerUsageRights usageRights)
        {
            var retVal = new List<ClientsLicenseInfo>();

            var allowAndroidClient = usageRights.AllowAndroidClient ? "Yes" : "No";
            retVal.Add(new ClientsLicenseInfo { Name = "Android client", Allowed = allowAndroidClient });

            var allowBranding = usageRights.AllowBranding ? "Yes" : "No";
            retVal.Add(new ClientsLicenseInfo { Name = "Branding", Allowed = allowBranding });

            var allowIosClient = usageRights.AllowIosClient ? "Yes" : "No";
            retVal.Add(new ClientsLicenseInfo { Name = "Apple iOS client", Allowed = allowIosClient });

            var allowOffline = usageRights.AllowOffline ? "Yes" : "No";
            retVal.Add(new ClientsLicenseInfo { Name = "Offline mode", Allowed = allowOffline });

            var allowPortal = usageRights.AllowPortal ? "Yes" : "No";
            retVal.Add(new ClientsLicenseInfo { Name = "Elberix Portal", Allowed = allowPortal });

            var allowWebClient = usageRights.AllowWebClient ? "Yes" : "No";
            retVal.Add(new ClientsLicenseInfo { Name = "Web client", Allowed = allowWebClient });

            var allowUniversalWindowsClient = usageRights.AllowUniversalWindowsClient ? "Yes" : "No";
            retVal.Add(new ClientsLicenseInfo { Name = "Windows universal client", Allowed = allowUniversalWindowsClient });

            return retVal;
        }

        /// <summary>
        /// Pairs each counter of the current state (Used) with the same counter of the license
        /// (Licensed), both as text. For example, 3 designers in use against 5 licensed gives Used
        /// "3" and Licensed "5". Both arguments must be non-null.
        /// </summary>
        public static List<UserTypesLicenseInfo> CreateUserTypesLicenseInfoList(FlowServerUsageRights licenseUsage, FlowServerUsageRights currentUsage)
        {
            return new List<UserTypesLicenseInfo>
            {
                new UserTypesLicenseInfo { Type = "Administrator users", Used = currentUsage.NumberOfAdministratorUsers.ToString(), Licensed = licenseUsage.NumberOfAdministratorUsers.ToString() },
                new UserTypesLicenseInfo { Type = "Designer users", Used = currentUsage.NumberOfDesignerUsers.ToString(), Licensed = licenseUsage.NumberOfDesignerUsers.ToString() },
                new UserTypesLicenseInfo { Type = "Full users", Used = currentUsage.NumberOfFullUsers.ToString(), Licensed = licenseUsage.NumberOfFullUsers.ToString() },
                new UserTypesLicenseInfo { Type = "Limited users workflow grants", Used = currentUsage.NumberOfLimitedUserWorkflowGrants.ToString(), Licensed = licenseUsage.NumberOfLimitedUserWorkflowGrants.ToString() },
                new UserTypesLicenseInfo { Type = "Machine users", Used = currentUsage.NumberOfMachineUsers.ToString(), Licensed = licenseUsage.NumberOfMachineUsers.ToString() },
                new UserTypesLicenseInfo { Type = "Portal users", Used = currentUsage.NumberOfPortalUsers.ToString(), Licensed = licenseUsage.NumberOfPortalUsers.ToString() },
                new UserTypesLicenseInfo { Type = "Transaction users", Used = currentUsage.NumberOfTransactionUsers.ToString(), Licensed = licenseUsage.NumberOfTransactionUsers.ToString() }
            };
        }

        /// <summary>
        /// Deserializes the rights again from licenseInfo, so serialized rights must be present. A
        /// connector's name falls back to Species when DisplayName is null or empty; for example,
        /// DisplayName "" with Species "Mail" yields "Mail".
        /// </summary>
        public static List<ConnectorLicenseInfo> CreateConnectorLicenseInfoList(SharedLicenseInfo licenseInfo)
        {
            return GetServerUsageRights(licenseInfo).LicenseConnectorInfos.Select(licConnector =>
                new ConnectorLicenseInfo
                {
                    Name = !string.IsNullOrEmpty(licConnector.DisplayName) ? licConnector.DisplayName: licConnector.Species,
                    Allowed = licConnector.IsLicensed ? "Yes" : "No"

                }).ToList();
        }

        /// <summary>
        /// Delegates to a new AdminContentLicensingService on each call, which builds the rows.
        /// </summary>
        public static List<ApplicationLicenseInfo> CreateApplicationLicenseInfoList(FlowServerUsageRights licenseUsage, FlowServerUsageRights currentUsage)
        {
            var adminService = new AdminContentLicensingService();
            return adminService.CreateApplicationLicenseInfoList(licenseUsage, currentUsage);
        }
    }
}
