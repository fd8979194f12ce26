/*
 * Returns licence information for the caller's sitting by forwarding only the sitting to the
 * environment configuration server. The task it yields is returned as is, so completion and faults
 * come straight from that server call.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Environment;

namespace ElbeRix.Flow.Server.API.Environment
{
    // ReSharper disable once UnusedMember.Global - API method
    public class EnvironmentGetLicenceInfo : AsyncAuthenticatedGetHandler<SharedLicenseInfo>
    {
        /// <summary>
        /// Passes SharedAccessLevel.Admin to the base, matching the licence files handler rather
        /// than the Read used by the licence check.
        /// </summary>
        public EnvironmentGetLicenceInfo() : base(SharedAccessLevel.Admin)
        {
        }
        protected override Task<FlowServerResponse<SharedLicenseInfo>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.EnvironmentConfigurationServer.GetLicenceInfo(sitting);
        }
        protected override string GetPerformanceMeasurementKey()
        {
            return "EnvironmentGetLicenceInfo";
        }

    }
}
