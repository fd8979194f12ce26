using System.Drawing;
using System.IO;
using System.Web.Hosting;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Icons
{
    /// <summary>
    /// Serves the server's icons: "~/Icons/{name}.png" of the web application. No icon images came
    /// with the code, so an unknown name gets a blank 32x32 placeholder.
    /// </summary>
    public static class IconHelper
    {
        public static FlowServerResponse<Bitmap> ServerGetIcon(string iconName)
        {
            var fileName = Path.GetFileName(iconName) + ".png";
            var path = HostingEnvironment.MapPath("~/Icons/" + fileName);
            if (path != null && File.Exists(path))
            {
                return new FlowServerResponse<Bitmap>(new Bitmap(path));
            }

            return new FlowServerResponse<Bitmap>(new Bitmap(32, 32));
        }
    }
}
