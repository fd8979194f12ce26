/*
 * Gets the application instance as IAppContext for either context type. The as cast yields null if
 * the application class does not implement IAppContext.
 */
using System.Web;

namespace ElbeRix.Flow.Server.API
{
    public static class HttpContextBaseExtensions
    {
        public static IAppContext GetAppContext(this HttpContextBase contextBase)
        {
            return contextBase.ApplicationInstance as IAppContext;
        }
        
        public static IAppContext GetAppContext(this HttpContext context)
        {
            return context.ApplicationInstance as IAppContext;
        }
    }
}
