/*
 * Streams an application package export for one folder back to the caller through an authenticated
 * GET handler built with SharedAccessLevel.Publish. The folder id comes from the query parameters.
 * The package server is handed a callback that copies each package stream it supplies straight
 * into the HTTP output stream.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageExport : AsyncAuthenticatedGetHandler<bool?>
    {
        public ApplicationPackageExport()
            : base(SharedAccessLevel.Publish)
        { }

        protected override Task<FlowServerResponse<bool?>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {

            // The bool? result comes back in the typed response, while the package bytes reach the
            // client through the callback writing to response.OutputStream.
            return appContext.MotherShip.ApplicationPackageServer.ExportPackage(
                sitting,
                requestParameters.GetApplicationPackageFolderId(),
                (stream) => { stream.CopyTo(response.OutputStream); });

        }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageExport";
    }
}
