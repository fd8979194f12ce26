/*
 * Returns the list of licence violations for the caller's sitting. The sitting goes to the
 * environment configuration server, and that server's task is returned unawaited. No request
 * parameter is read.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Environment
{
    // ReSharper disable once UnusedMember.Global - API method
    public class EnvironmentCheckLicence : AsyncAuthenticatedGetHandler<List<SharedLicenseViolation>>
    {
        public EnvironmentCheckLicence() : base(SharedAccessLevel.Read)
        {
        }
        protected override Task<FlowServerResponse<List<SharedLicenseViolation>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
          return appContext.MotherShip.EnvironmentConfigurationServer.CheckLicence(sitting);
        }
        protected override string GetPerformanceMeasurementKey()
        {
            // The key is spelled "License" while the class name is spelled "Licence". Anything
            // matching measurements by key must use this spelling.
            return "EnvironmentCheckLicense";
        }

    }
}
