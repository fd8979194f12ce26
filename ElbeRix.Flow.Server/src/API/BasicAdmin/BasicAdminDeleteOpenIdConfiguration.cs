/*
 * Handles an administrator POST that deletes the OpenID configuration. The body is deserialized as
 * a Guid first, then the BasicAdmin service call receives only the caller's sitting, and its task
 * is returned without awaiting.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminDeleteOpenIdConfiguration : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminDeleteOpenIdConfiguration() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminDeleteOpenIdConfiguration";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.IO.Stream body, System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            appContext.MotherShip.Serializer.Deserialize<Guid>(body);
            // Returned directly, so the service's task is the handler's task.
            return appContext.MotherShip.BasicAdmin.DeleteOpenIdConfiguration(sitting);
        }

        #endregion ////////////////////////////////////////////////
    }
}
