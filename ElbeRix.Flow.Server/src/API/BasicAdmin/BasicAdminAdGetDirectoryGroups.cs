/*
 * Answers an administrator GET request for directory groups. It reads which sync source to query
 * from the request parameters and passes it, with the caller's sitting, to the BasicAdmin service
 * on MotherShip.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Framework.Diagnostic;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminAdGetDirectoryGroups : AsyncAuthenticatedGetHandler<IEnumerable<SharedActiveDirectoryGroups>>
    {
        #region Constructor

        /// <summary>
        /// The constructor is protected, so this class is built only through a derived type or
        /// reflection; it hands the base handler the Administrator access level.
        /// </summary>
        protected BasicAdminAdGetDirectoryGroups() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "AdSynchronizationEvent";
        }

        protected override async Task<FlowServerResponse<IEnumerable<SharedActiveDirectoryGroups>>> Respond(IAppContext appContext, ServerSitting sitting,
            System.Collections.Specialized.NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // SharedSyncSource.AD is supplied as the fallback for the SHARED_SYNC_SOURCE
            // parameter.
            var syncSource = this.ImportEnumFallback(requestParameters, "SHARED_SYNC_SOURCE", SharedSyncSource.AD);
            // ConfigureAwait(false) lets the continuation run without returning to the captured
            // request context.
            return await appContext.MotherShip.BasicAdmin.GetActiveDirectoryGroups(syncSource, sitting).ConfigureAwait(false);
        }
    }
}
