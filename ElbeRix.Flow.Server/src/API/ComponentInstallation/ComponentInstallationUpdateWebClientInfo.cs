/*
 * Handles a POST that updates web client installation info. The body stream is deserialized into a
 * SharedComponentInstallationUpdateWebClientInfo with the application serializer and passed to
 * UpdateWebClientInstallationInfo, whose task becomes this handler's result. The handler does no
 * awaiting of its own.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication.DC.ComponentInstallation;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Server.API;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.ComponentInstallation
{
    public class ComponentInstallationUpdateWebClientInfo : AsyncBaseHandler<bool>
    {
        public override Task<FlowServerResponse<bool>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            // A null context throws ArgumentNullException before any request data is read.
            if (context == null) throw new System.ArgumentNullException("context");
            var bodyStream = context.Request.InputStream;
            var appContext = context.GetAppContext();
            // The payload comes only from the request body; the query string is not consulted.
            var componentInstallationUpdateWebClientInfo = appContext.MotherShip.Serializer.Deserialize<SharedComponentInstallationUpdateWebClientInfo>(bodyStream);
            return appContext.MotherShip.ComponentInstallationInfoServer.UpdateWebClientInstallationInfo(componentInstallationUpdateWebClientInfo);
        }

        public override string GetExpectedHttpMethodType()
        {
            return "POST";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "ComponentInstallationUpdateWebClientInfo";
        }

    }
}
