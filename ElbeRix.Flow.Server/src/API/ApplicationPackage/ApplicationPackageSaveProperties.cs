/*
 * Saves custom properties for one application package at SharedAccessLevel.Publish. The package id
 * comes from the query parameters and a List of SharedCustomProperty from the POST body.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageSaveProperties : AsyncAuthenticatedPostHandler<bool?>
    {
        public ApplicationPackageSaveProperties()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageSaveProperties";

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The element type comes from the Administration namespace, not the
            // SharedApplicationPackageCustomProperty type that the matching read endpoint returns.
            // Clients cannot send back the read result unchanged.
            var properties = appContext.MotherShip.Serializer.Deserialize<List<SharedCustomProperty>>(body);
            return appContext.MotherShip.ApplicationPackageServer.SaveApplicationPackageProperties(sitting, requestParameters.GetApplicationPackageId(), properties);
        }
    }
}
