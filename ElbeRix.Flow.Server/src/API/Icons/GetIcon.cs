/*
 * Serves a named icon as a PNG image. ProcessRequest reads ICON_NAME from the query string and
 * asks IconHelper for the bitmap. SendSuccess then writes that bitmap into the response.
 */
using ElbeRix.Flow.Icons;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;

namespace ElbeRix.Flow.Server.API.Icons
{
    public class GetIcon : BaseHandler<Bitmap>
    {
        public override FlowServerResponse<Bitmap> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            string iconName = context.Request.QueryString["ICON_NAME"];
            // A missing or empty ICON_NAME is replaced by the literal text "null", so IconHelper
            // always receives a non-empty name.
            return IconHelper.ServerGetIcon(string.IsNullOrEmpty(iconName)?"null":iconName);
        }

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "GetIcon";
        }

        protected override void SendSuccess(Bitmap result, HttpResponseBase response, TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext)
        {
            response.BufferOutput = true;
            response.ContentType = @"image/png";
            result.Save(response.OutputStream, ImageFormat.Png);
            // The output stream is closed right after the PNG is saved, so the image bytes form
            // the whole response body.
            response.OutputStream.Close();
        }
    }
}
