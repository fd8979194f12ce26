/*
 * Registers the error-handling attribute as a global MVC filter, so it applies to every controller
 * action.
 */
using System.Web.Mvc;
using ElbeRix.Flow.Server.ErrorHandler;

namespace ElbeRix.Flow.Server
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new ApplicationInsightHandleErrorAttribute());
        }
    }
}
