/*
 * Returns the configuration of one application package, chosen by its package id, through an
 * authenticated GET at SharedAccessLevel.Publish.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageGetConfiguration : AsyncAuthenticatedGetHandler<SharedApplicationPackageConfiguration>
    {
        public ApplicationPackageGetConfiguration()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetConfiguration";

        protected override Task<FlowServerResponse<SharedApplicationPackageConfiguration>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // This gives the same result type as the folder-based configuration lookup. It keys on
            // the package id from GetApplicationPackageId and passes the sitting as the first
            // argument.
            return appContext.MotherShip.ApplicationPackageServer.GetApplicationPackageConfiguration(sitting, requestParameters.GetApplicationPackageId());
        }
    }
}
