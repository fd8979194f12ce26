/*
 * Saves an application package folder sent as the POST body, at SharedAccessLevel.Edit like the
 * folder listing endpoint.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageSaveApplicationPackageFolder :
        AsyncAuthenticatedPostHandler<bool?>
    {
        public ApplicationPackageSaveApplicationPackageFolder()
            : base(SharedAccessLevel.Edit)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageSaveApplicationPackageFolder";

        protected override Task<FlowServerResponse<bool?>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            Stream body,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The whole body is deserialized into one SharedApplicationPackageFolder before the
            // save call. The folder is then passed before the sitting, the reverse of the argument
            // order in the basic save endpoint.
            var package = appContext.MotherShip.Serializer.Deserialize<SharedApplicationPackageFolder>(body);
            return appContext.MotherShip.ApplicationPackageServer.SaveApplicationPackageFolder(package, sitting);
        }
    }
}
