/*
 * Handles a POST that updates Portal 2 installation info. The request body is deserialized into a
 * SharedComponentInstallationUpdatePortal2Info with the application's serializer and passed to the
 * component installation info server. That server's task is returned unchanged, so this handler
 * never awaits anything itself.
 */
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication.DC.ComponentInstallation;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Server.API;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.ComponentInstallation
{
    public class ComponentInstallationUpdatePortal2Info : AsyncBaseHandler<bool>
    {
        public override Task<FlowServerResponse<bool>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            // A null context fails at once, before the body stream or the app context is read.
            if (context == null) throw new System.ArgumentNullException("context");
            var bodyStream = context.Request.InputStream;
            var appContext = context.GetAppContext();
            // The whole body stream is the payload, so a malformed body fails here, before the
            // info server is reached.
            var componentInstallationUpdatePortal2Info = appContext.MotherShip.Serializer.Deserialize<SharedComponentInstallationUpdatePortal2Info>(bodyStream);
            return appContext.MotherShip.ComponentInstallationInfoServer.UpdatePortal2InstallationInfo(componentInstallationUpdatePortal2Info);
        }

        public override string GetExpectedHttpMethodType()
        {
            return "POST";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "ComponentInstallationUpdatePortal2Info";
        }

    }
}
