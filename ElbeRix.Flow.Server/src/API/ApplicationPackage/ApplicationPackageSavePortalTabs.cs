/*
 * Saves portal tab identifiers for one application package at SharedAccessLevel.Publish. The
 * package id comes from the query and a list of Guids from the POST body.
 */
using System;
using System.Collections.Generic;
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
    public class ApplicationPackageSavePortalTabs : AsyncAuthenticatedPostHandler<bool?>
    {
        public ApplicationPackageSavePortalTabs()
            : base(SharedAccessLevel.Publish)
        { }

        protected override string GetPerformanceMeasurementKey() => "ApplicationPackageSavePortalTabs";

        protected override Task<FlowServerResponse<bool?>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            Stream body,
            HttpResponseBase response,
            Framework.Diagnostic.TimeMeasurement timeMeasurement)
        {
            // The body carries only Guids, not the TabBaseViewModel objects that the portal tab
            // read endpoint returns. Callers therefore send tab identifiers, and the package id
            // travels separately in the query.
            var tabs = appContext.MotherShip.Serializer.Deserialize<List<Guid>>(body);
            return appContext.MotherShip.ApplicationPackageServer.SaveApplicationPackagePortalTabs(sitting, requestParameters.GetApplicationPackageId(), tabs);
        }
    }
}
