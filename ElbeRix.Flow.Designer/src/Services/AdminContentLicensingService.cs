/*
 * Builds the rows of per-application license usage for the admin view: each application in the
 * license is paired with the number of its users currently in use.
 */
namespace ElbeRix.Flow.Designer.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Designer.Controls.Admin;
    using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

    public class AdminContentLicensingService
    {

        /// <summary>
        /// Returns an empty list when licenseUsage is null, and the list is never null.
        /// </summary>
        public List<ApplicationLicenseInfo> CreateApplicationLicenseInfoList(FlowServerUsageRights licenseUsage, FlowServerUsageRights currentUsage)
        {
            var applicationLicenseInfoList = new List<ApplicationLicenseInfo>();
            if (licenseUsage != null)
            {
                // A null LicenseAppsInfos counts as an empty list, so no rows are produced.
                foreach (var licenseAppInfo in licenseUsage.LicenseAppsInfos ?? new List<LicenseAppInfo>())
                {
                    // The used count is matched by AppId, not by name. For example, a licensed app
                    // with Id 5 and 10 users, plus a current entry with Id 5 and 3 users, gives
                    // Licensed 10 and Used 3. If there is no Id 5 entry, Used is the default
                    // value. SingleOrDefault throws if two current entries share that AppId.
                    applicationLicenseInfoList.Add(new ApplicationLicenseInfo
                    {
                        Name = licenseAppInfo.AppName,
                        LicensedNumberOfAppUsers = licenseAppInfo.NumberOfAppUsers,
                        UsedNumberOfAppUsers = currentUsage.LicenseAppsInfos?.Where(app => app.AppId == licenseAppInfo.AppId)?.SingleOrDefault()?.NumberOfAppUsers ?? default
                    });
                }
            }

            return applicationLicenseInfoList;
        }
    }
}
