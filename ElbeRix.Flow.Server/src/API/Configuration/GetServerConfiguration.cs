/*
 * Answers a GET with the server's configuration, reduced to the settings a client may see. Only
 * ForceLogin is copied from the mother ship's server configuration; every other member of
 * SharedServerConfiguration keeps its default.
 */
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration.Configuration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Configuration
{
    public class GetServerConfiguration : BaseHandler<SharedServerConfiguration>
    {
        public override FlowServerResponse<SharedServerConfiguration> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            var appContext = context.GetAppContext();

            // A new object is built for each request, so clients never share the server's own
            // configuration instance.
            return new SharedServerConfiguration
            {
                ForceLogin = appContext.MotherShip.ServerConfiguration.ForceLogin,
            };
        }

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "ConfigurationGetServerConfiguration";
        }


    }
}
