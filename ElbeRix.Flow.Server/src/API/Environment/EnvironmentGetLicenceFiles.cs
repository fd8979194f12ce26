/*
 * Reads the stored licence files for the caller's sitting through the environment configuration
 * server and returns that server's task unchanged. Only the sitting is forwarded, so request
 * parameters cannot narrow the result.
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
    public class EnvironmentGetLicenceFiles : AsyncAuthenticatedGetHandler<SharedLicenseFilesReadResult>
    {
        /// <summary>
        /// Passes SharedAccessLevel.Admin to the base, as the licence info and licence update
        /// handlers also do, rather than the Read or Write used elsewhere here.
        /// </summary>
        public EnvironmentGetLicenceFiles() : base(SharedAccessLevel.Admin)
        {
        }
        protected override Task<FlowServerResponse<SharedLicenseFilesReadResult>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.EnvironmentConfigurationServer.GetLicenceFiles(sitting);
        }
        protected override string GetPerformanceMeasurementKey()
        {
            return "EnvironmentGetLicenceFiles";
        }

    }
}
