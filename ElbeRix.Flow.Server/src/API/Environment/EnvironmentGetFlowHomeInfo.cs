/*
 * Fetches flow home info for the caller's sitting from the environment configuration server.
 * Respond adds no logic of its own and returns the server's task directly, without awaiting it.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Environment;

namespace ElbeRix.Flow.Server.API.Environment
{
    // ReSharper disable once UnusedMember.Global - API method
    public class EnvironmentGetFlowHomeInfo : AsyncAuthenticatedGetHandler<SharedFlowHomeInfo>
    {
        /// <summary>
        /// Passes SharedAccessLevel.Read to the base, the same level as the licence check handler.
        /// Its neighbours in this folder pass Write or Admin instead.
        /// </summary>
        public EnvironmentGetFlowHomeInfo() : base(SharedAccessLevel.Read)
        {
        }
        protected override Task<FlowServerResponse<SharedFlowHomeInfo>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.EnvironmentConfigurationServer.GetFlowHomeInfo(sitting);
        }
        protected override string GetPerformanceMeasurementKey()
        {
            return "EnvironmentGetFlowHomeInfo";
        }

    }
}
