/*
 * Lists the directory synchronization configurations for one sync source on an administrator GET
 * request. The source is read from the SHARED_SYNC_SOURCE parameter and passed, before the
 * sitting, to the BasicAdmin service. That service's task becomes the response.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{   
    public class BasicAdminGetAdSyncConfigs : AsyncAuthenticatedGetHandler<List<SharedAdSyncConfig>>
    {
        #region Constructor

        public BasicAdminGetAdSyncConfigs() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Overrides of AsyncBaseHandler

        protected override Task<FlowServerResponse<List<SharedAdSyncConfig>>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // SharedSyncSource.AD is supplied as the fallback, as in
            // BasicAdminAdGetDirectoryGroups, so both endpoints pick the same source from the same
            // parameters.
            var syncSource = this.ImportEnumFallback(requestParameters, "SHARED_SYNC_SOURCE", SharedSyncSource.AD);
            return appContext.MotherShip.BasicAdmin.GetAdSyncConfigs(syncSource, sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetAdSyncConfigs";
        }

        #endregion ////////////////////////////////////////////////
    }
}
