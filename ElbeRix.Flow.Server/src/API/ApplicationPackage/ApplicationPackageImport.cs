/*
 * Imports an application package from the POST body at SharedAccessLevel.Publish. The package
 * server is given a callback that asynchronously copies the request body into whatever stream the
 * server passes it. A query flag is forwarded to tell the server whether to create a new package.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageImport : AsyncAuthenticatedPostHandler<bool?>
    {
        public ApplicationPackageImport()
            : base(SharedAccessLevel.Publish)
        { }

        protected override Task<FlowServerResponse<bool?>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            Stream body,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // Convert.ToBoolean returns false when CREATE_NEW_PACKAGE is absent and the indexer
            // yields null. It accepts true or false in any letter case and throws FormatException
            // for other text such as 1 or yes.
            var createNewAppPackage = Convert.ToBoolean(requestParameters["CREATE_NEW_PACKAGE"]);

            return appContext.MotherShip.ApplicationPackageServer.ImportPackage(
                sitting, async (stream) => { await body.CopyToAsync(stream).ConfigureAwait(false); },
                createNewAppPackage);
        }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageImport";
    }
}
