/*
 * Saves a set of AdSync configurations posted in the body, together with a sync source chosen by
 * the SHARED_SYNC_SOURCE query parameter. The body is deserialized first, then the enum is read,
 * and then both go to the basic admin service with the sitting.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSaveAdSyncConfigs : AsyncAuthenticatedPostHandler<bool?>
    {
        public BasicAdminSaveAdSyncConfigs()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting,
            NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The body stream is consumed here, before the query parameter is read.
            IEnumerable<SharedAdSyncConfig> languages = appContext.MotherShip.Serializer.Deserialize<IEnumerable<SharedAdSyncConfig>>(body);
            // SharedSyncSource.All is supplied as the fallback value for SHARED_SYNC_SOURCE.
            SharedSyncSource newSharedSyncSource = ImportEnumFallback<SharedSyncSource>(requestParameters, "SHARED_SYNC_SOURCE",
                SharedSyncSource.All);

            // The sync source is the first argument, ahead of the sitting and the deserialized
            // list.
            return appContext.MotherShip.BasicAdmin.SaveAdSyncConfigs(newSharedSyncSource, sitting, languages);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveAdSyncConfigs";
        }
    }
}
