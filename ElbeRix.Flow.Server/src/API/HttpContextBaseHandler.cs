/*
 * Works as the synchronous counterpart of AsyncHttpContextBaseHandler. ASP.NET calls
 * ProcessRequest(HttpContext), which wraps the context and forwards it to the abstract
 * HttpContextBase overload. IsReusable defaults to false and can be overridden.
 */
using System.Web;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API
{
    public abstract class HttpContextBaseHandler : IHttpHandler
    {
        public abstract void ProcessRequest(HttpContextBase context);

        public void ProcessRequest(HttpContext context)
        {
            var contextBase = new HttpContextWrapper(context);
            ProcessRequest(contextBase);
        }

        public virtual bool IsReusable { get; } = false;
    }
}
