/*
 * Returns the connectors of one application package, chosen by the package id in the query
 * parameters, through an authenticated GET at SharedAccessLevel.Publish. The result is typed as
 * IEnumerable, while the matching save endpoint deserializes a List of the same connector type
 * from the request body.
 */
using System.Collections.Generic;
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
    public class ApplicationPackageGetConnectors : AsyncAuthenticatedGetHandler<IEnumerable<SharedApplicationPackageConnector>>
    {
        public ApplicationPackageGetConnectors()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetConnectors";

        protected override Task<FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.ApplicationPackageServer.GetApplicationPackageConnectors(sitting, requestParameters.GetApplicationPackageId());
        }
    }
}
