using System.Web.Mvc;
using Microsoft.ApplicationInsights;

namespace ElbeRix.Flow.Server.ErrorHandler
{
    /// <summary>
    /// Error handling attribute for MVC routes. Adds Exception tracking into Application Insights
    /// </summary>
    [System.AttributeUsage(
        System.AttributeTargets.Class |
        System.AttributeTargets.Method,
        Inherited = true,
        AllowMultiple = true)]
    public class ApplicationInsightHandleErrorAttribute : HandleErrorAttribute
    {
        /// <summary>
        /// Adds exception to Application Insights
        /// </summary>
        /// <param name="filterContext"></param>
        public override void OnException(ExceptionContext filterContext)
        {
            // Tracks only when custom errors are enabled, matching when the base attribute handles
            // the exception.
            if (filterContext?.HttpContext != null &&
                filterContext.Exception != null &&
                filterContext.HttpContext.IsCustomErrorEnabled)
            {
                var telemetry = new TelemetryClient();
                telemetry.TrackException(filterContext.Exception, null, null);
            }

            // Base handling still runs so the error view and status are set after tracking.
            base.OnException(filterContext);
        }
    }
}
