/*
 * Returns the application package folders that the package server gives for the current sitting,
 * as an authenticated GET handler at SharedAccessLevel.Edit. No request parameters are read, and
 * the server's task is returned unchanged.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using Autofac;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class ApplicationPackageGetApplicationPackageFolders :
        AsyncAuthenticatedGetHandler<List<SharedApplicationPackageFolder>>
    {
        /// <summary>
        /// Edit is passed here, as in the folder save endpoint, while most other package endpoints
        /// in this folder pass Publish.
        /// </summary>
        public ApplicationPackageGetApplicationPackageFolders()
            : base(SharedAccessLevel.Edit)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetApplicationPackageFolders";

        protected override Task<FlowServerResponse<List<SharedApplicationPackageFolder>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.ApplicationPackageServer.GetApplicationPackageFolders(sitting);
        }
    }
}
