/*
 * Returns customer extended info for the caller's session. Respond passes only the sitting to the
 * environment configuration server on the mother ship and returns that server's task as is,
 * without awaiting it.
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

namespace ElbeRix.Flow.Server.API.Environment
{
    // ReSharper disable once UnusedMember.Global - API method
    public class EnvInfoGetServerLicenseInfo : AsyncAuthenticatedGetHandler<SharedCustomerExtendedInfo>
    {
        public EnvInfoGetServerLicenseInfo() : base(SharedAccessLevel.Write)
        {
        }
        /// <summary>
        /// The request parameters, response and time measurement are not read here. Only the
        /// sitting reaches the server call.
        /// </summary>
        protected override Task<FlowServerResponse<SharedCustomerExtendedInfo>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.EnvironmentConfigurationServer.GetCustomerExtendedInfo(sitting);
        }
        protected override string GetPerformanceMeasurementKey()
        {
            return "EnvInfoGetServerLicenseInfo";
        }

    }
}
