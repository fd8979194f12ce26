/*
 * Builds a licence status summary. The mother ship's server license is refreshed, and its critical
 * violations and first error choose a text. That text is returned with validity, file existence,
 * the machine's domain, name and motherboard id, and the license type.
 */
using System.Linq;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using System.Web;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.Util;

namespace ElbeRix.Flow.Server.API.Licensing
{
    public class GetLicenseData : BaseHandler<ServerLicenseData>
    {
        public override FlowServerResponse<ServerLicenseData> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            IServerLicense license = context.GetAppContext().MotherShip.ServerLicense;
            // Refresh runs first so that every value read below comes from the refreshed licence
            // state.
            license.Refresh();

            // Only the first licence error is tested. A renewal violation anywhere later in the
            // list leaves this variable null.
            var firstLicenseUsageLicenseMustBeRenewedViolation =
                license.LicenseErrors.FirstOrDefault() as Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content.LicenseUsageLicenseMustBeRenewed;

            string licenseInfo;
            // Critical violations win over the renewal notice. For example, with no critical
            // violations and a renewal violation first, the text is "License expiration date: "
            // plus the short date and the violation's description in brackets. The date format
            // follows the current culture of ToShortDateString.
            if (license.CriticalViolationsOrNull() != null)
                licenseInfo = license.CriticalViolationsOrNull().Description();
            else if (firstLicenseUsageLicenseMustBeRenewedViolation != null)
                licenseInfo = "License expiration date: " + license.LicenseExpirationDate.ToShortDateString() + " (" + firstLicenseUsageLicenseMustBeRenewedViolation.Description() + ")";
            else
                licenseInfo = "License expiration date: " + license.LicenseExpirationDate.ToShortDateString();
            
            return new ServerLicenseData()
            {
                IsValid = license.CriticalViolationsOrNull() == null,
                LicenseInfo = licenseInfo,
                LicenseExists = !license.LicenseErrors.Any(v => v is Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content.LicenseFileReadError),
                DomainName = MachineInfo.DomainName,
                MachineName = MachineInfo.MachineName,
                MotherBoardId = MachineInfo.MotherBoardId,
                LicenseType = license.LicenseType
            };
        }
        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "GetLicenseData";
        }
    }
}
