/*
 * Streams the logo's content straight into the HTTP response. ProcessRequest gets the app context
 * from the HttpContext and gives the BrandingServer a callback that copies the supplied stream to
 * the response output. SendSuccess is overridden to write nothing further.
 */
using ElbeRix.Framework.Diagnostic;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Server.API.Branding
{
    /// <summary>
    /// Derives from AsyncBaseHandler directly, so it takes no access level in a constructor.
    /// </summary>
    public class BrandingGetLogoContent : AsyncBaseHandler<bool?>
    {
        #region Overrides of AsyncBaseHandler<bool?>

        public override Task<FlowServerResponse<bool?>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            var appContext = context.GetAppContext();
            return appContext.MotherShip.BrandingServer.GetLogoContent(s =>
            {
                // The bytes reach the client here, inside the callback, not through SendSuccess.
                s.CopyTo(context.Response.OutputStream);
            });
        }

        protected override Task SendSuccess(bool? result,
            HttpResponseBase response, TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext, bool supportGzip)
        {
            return Task.CompletedTask;
        }

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BrandingGetLogoContent";
        }

        #endregion////////////////////////////////////////
    }
}
