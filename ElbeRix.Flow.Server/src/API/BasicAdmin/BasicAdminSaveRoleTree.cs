/*
 * Saves a role tree from an authenticated POST. The body is deserialized into a SharedRoleTree and
 * handed with the caller's sitting to BasicAdmin.SaveRoleTree, whose nullable bool task is
 * returned unawaited.
 */
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSaveRoleTree : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSaveRoleTree()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, System.IO.Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The whole tree arrives in one body, so the service receives the full structure in
            // one call instead of node by node.
            SharedRoleTree roleTree = appContext.MotherShip.Serializer.Deserialize<SharedRoleTree>(body);
            return appContext.MotherShip.BasicAdmin.SaveRoleTree(sitting, roleTree);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveRoleTree";
        }

        #endregion
    }
}
