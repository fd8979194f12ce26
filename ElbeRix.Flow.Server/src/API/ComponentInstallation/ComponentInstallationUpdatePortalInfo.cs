/*
 * Handles a POST that updates portal installation info. The request body is deserialized into a
 * SharedComponentInstallationUpdatePortalInfo and handed to the component installation info
 * server, whose task is returned as is. Deserialization errors surface as exceptions from this
 * method, and update errors surface through the returned task.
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
    public class ComponentInstallationUpdatePortalInfo : AsyncBaseHandler<bool>
    {
        public override Task<FlowServerResponse<bool>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            // A null context is rejected before the body or the app context is touched.
            if (context == null) throw new System.ArgumentNullException("context");
            var bodyStream = context.Request.InputStream;
            var appContext = context.GetAppContext();
            var componentInstallationUpdatePortalInfo = appContext.MotherShip.Serializer.Deserialize<SharedComponentInstallationUpdatePortalInfo>(bodyStream);
            return appContext.MotherShip.ComponentInstallationInfoServer.UpdatePortalInstallationInfo(componentInstallationUpdatePortalInfo);
        }

        public override string GetExpectedHttpMethodType()
        {
            return "POST";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "ComponentInstallationUpdatePortalInfo";
        }

    }
}
