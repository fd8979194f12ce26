/*
 * Saves the basic data of an application package, deserialized from the POST body, at
 * SharedAccessLevel.Publish.
 */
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
    public class ApplicationPackageSaveBasic : AsyncAuthenticatedPostHandler<bool?>
    {
        public ApplicationPackageSaveBasic()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageSaveBasic";

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The body is read into a SharedApplicationPackageBasic, the type the basic read
            // endpoints return. Unlike the connector, property, tab and role group saves, no
            // package id comes from the query.
            var package = appContext.MotherShip.Serializer.Deserialize<SharedApplicationPackageBasic>(body);
            return appContext.MotherShip.ApplicationPackageServer.SaveApplicationPackageBasic(sitting, package);
        }
    }
}
