using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.RPC
{
    public class ExecuteGet : HttpTaskAsyncHandler
    {
        public override Task ProcessRequestAsync(HttpContext context)
        {
            context.Response.StatusCode = 400;
            context.Response.ContentType = "text/plain";
            context.Response.Write("This endpoint is no longer supported, please use the newer endpoint 'rpc/json2/*' instead.");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns false, so ASP.NET does not reuse one handler instance across requests.
        /// </summary>
        public override bool IsReusable
        {
            get { return false; }
        }
    }
}
