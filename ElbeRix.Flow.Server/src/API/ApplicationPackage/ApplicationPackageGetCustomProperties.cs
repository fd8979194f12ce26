/*
 * Returns the custom properties of one application package, chosen by package id, through an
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
    public class ApplicationPackageGetCustomProperties :
        AsyncAuthenticatedGetHandler<SharedApplicationPackageCustomProperty>
    {
        public ApplicationPackageGetCustomProperties()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetCustomProperties";

        protected override Task<FlowServerResponse<SharedApplicationPackageCustomProperty>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The response type is a single SharedApplicationPackageCustomProperty, not a list.
            // The save endpoint instead accepts a List of SharedCustomProperty from the
            // Administration namespace.
            return appContext.MotherShip.ApplicationPackageServer.GetApplicationPackageProperties(sitting, requestParameters.GetApplicationPackageId());
        }
    }
}
