using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.RPC
{
	/// <summary>
	/// Retired endpoint. It always answers with a 400 status and points clients to the rpc/json2
	/// endpoints.
	/// </summary>
	public class ExecuteJson : HttpTaskAsyncHandler
	{
		public override Task ProcessRequestAsync(HttpContext context)
		{
			context.Response.StatusCode = 400;
			context.Response.ContentType = "text/plain";
			context.Response.Write("This endpoint is no longer supported, please use the newer endpoint 'rpc/json2/*' instead.");
			return Task.CompletedTask;
		}
	}
}
