/*
 * Fetches the basic data of an application package by folder identifier through an authenticated
 * GET at SharedAccessLevel.Publish.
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
    public class ApplicationPackageGetBasicByFolderId : AsyncAuthenticatedGetHandler<SharedApplicationPackageBasic>
    {
        public ApplicationPackageGetBasicByFolderId()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageGetBasicByFolderId";

        protected override Task<FlowServerResponse<SharedApplicationPackageBasic>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The identifier is read with GetFolderIdentifier, not GetApplicationPackageFolderId
            // as in the export endpoint. It is passed before the sitting, the reverse of most
            // server calls in this folder.
            return appContext.MotherShip.ApplicationPackageServer.GetApplicationPackageBasicCollectionById(requestParameters.GetFolderIdentifier(), sitting);
        }
    }
}
