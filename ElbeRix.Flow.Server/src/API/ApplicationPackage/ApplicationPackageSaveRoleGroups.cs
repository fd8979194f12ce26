/*
 * Saves role groups for one application package at SharedAccessLevel.Publish. The package id comes
 * from the query parameters and the role data from the POST body.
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
    public class ApplicationPackageSaveRoleGroups : AsyncAuthenticatedPostHandler<bool?>
    {
        public ApplicationPackageSaveRoleGroups()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageSaveRoleGroups";

        protected override Task<FlowServerResponse<bool?>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            Stream body,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The body is a List of SharedRoleTree from the Administration namespace. The role
            // tree read endpoint instead returns SharedApplicationPackageRoleTrees for the whole
            // sitting and takes no package id.
            var roles = appContext.MotherShip.Serializer.Deserialize<List<SharedRoleTree>>(body);
            return appContext.MotherShip.ApplicationPackageServer.SaveApplicationPackageRoleGroups(sitting, requestParameters.GetApplicationPackageId(), roles);
        }
    }
}
