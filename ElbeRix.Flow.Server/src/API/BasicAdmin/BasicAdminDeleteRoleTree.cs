/*
 * Handles an administrator POST that deletes a role tree. The body is deserialized into a
 * SharedRoleTree and passed, after the sitting, to the BasicAdmin service. The service task is
 * returned as is, so this handler adds no await of its own.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;


namespace ElbeRix.Flow.Server.API.BasicAdmin
{   
    public class BasicAdminDeleteRoleTree : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminDeleteRoleTree() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.IO.Stream body, System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The deserialized SharedRoleTree is handed over without inspection here.
            var tree = appContext.MotherShip.Serializer.Deserialize<SharedRoleTree>(body);
            return appContext.MotherShip.BasicAdmin.DeleteRoleTree(sitting, tree);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminDeleteRoleTree";
        }

        #endregion ////////////////////////////////////////////////
    }
}
