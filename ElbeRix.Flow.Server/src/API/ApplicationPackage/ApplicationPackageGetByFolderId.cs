/*
 * Returns the full application package configuration for a folder identifier through an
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
    public class ApplicationPackageGetByFolderId : AsyncAuthenticatedGetHandler<SharedApplicationPackageConfiguration>
    {
        public ApplicationPackageGetByFolderId()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetByFolderId";

        protected override Task<FlowServerResponse<SharedApplicationPackageConfiguration>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // As in the basic lookup by folder, the identifier comes from GetFolderIdentifier and
            // comes before the sitting. The configuration-by-id endpoint instead keys on
            // GetApplicationPackageId and passes the sitting first.
            return appContext.MotherShip.ApplicationPackageServer.GetApplicationPackageByFolderId(requestParameters.GetFolderIdentifier(), sitting);
        }
    }
}
