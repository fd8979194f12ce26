/*
 * Starts a synchronization from an authenticated GET. The sync source is read from the
 * SHARED_SYNC_SOURCE parameter with a fallback value and passed with the sitting to
 * BasicAdmin.SyncAd, whose result is awaited and returned.
 */
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSyncAd : AsyncAuthenticatedGetHandler<bool?>
    {
        #region Constructors

        public BasicAdminSyncAd()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override async Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // ImportEnumFallback is given SharedSyncSourceCampaign as the fallback value for
            // SHARED_SYNC_SOURCE, so a request without the parameter still names a source.
            SharedSyncSource sharedSyncSourceValue = ImportEnumFallback(requestParameters, "SHARED_SYNC_SOURCE", SharedSyncSource.SharedSyncSourceCampaign);
            // The sync source comes first and the sitting last here.
            return await appContext.MotherShip.BasicAdmin.SyncAd(sharedSyncSourceValue, sitting).ConfigureAwait(false);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSyncAd";
        }

        #endregion
    }
}
