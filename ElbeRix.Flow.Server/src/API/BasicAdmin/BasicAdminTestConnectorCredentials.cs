/*
 * Tests credentials against a connector from an authenticated POST. The body is deserialized into
 * a dictionary of Guid keys to string values, the connector id is read from the request
 * parameters, and both go with the sitting to BasicAdmin.TestConnectorCredentials. Its
 * SharedConnectorTestCredentialsResult task is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminTestConnectorCredentials : AsyncAuthenticatedPostHandler<SharedConnectorTestCredentialsResult>
    {
        #region Constructors

        public BasicAdminTestConnectorCredentials()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<SharedConnectorTestCredentialsResult>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Each credential value is keyed by a Guid, so duplicate keys cannot reach the service
            // and the service looks values up by id.
            Dictionary<Guid, string> credentials = appContext.MotherShip.Serializer.Deserialize<Dictionary<Guid, string>>(body);
            // The connector comes from the request parameters while the credentials come from the
            // body, so both parts must match the same connector.
            return appContext.MotherShip.BasicAdmin.TestConnectorCredentials(sitting, requestParameters.GetConnectorId(), credentials);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminTestConnectorCredentials";
        }

        #endregion
    }
}
