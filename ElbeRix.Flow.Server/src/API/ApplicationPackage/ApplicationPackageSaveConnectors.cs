/*
 * Saves the connectors of one application package through an authenticated POST at
 * SharedAccessLevel.Publish. The package id comes from the query parameters and the connector list
 * from the POST body.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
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
    public class ApplicationPackageSaveConnectors : AsyncAuthenticatedPostHandler<bool?>
    {
        public ApplicationPackageSaveConnectors()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageSaveConnectors";

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The body holds a List of SharedApplicationPackageConnector, the same element type
            // the connector read endpoint returns. The package id is read from the query only
            // after the body has been deserialized.
            var connectors = appContext.MotherShip.Serializer.Deserialize<List<SharedApplicationPackageConnector>>(body);
            return appContext.MotherShip.ApplicationPackageServer.SaveApplicationPackageConnectors(sitting, requestParameters.GetApplicationPackageId(), connectors);
        }
    }
}
