/*
 * Registered as an ASP.NET HTTP module, Init hooks BeginRequest so that any request whose last
 * path segment is Preferences.xml, in any letter case, gets a wildcard Access-Control-Allow-Origin
 * header. Other requests pass through untouched.
 */
using System;
using System.Web;

namespace ElbeRix.Flow.Server
{
  public class PreferenceFileModule : IHttpModule
  {
    public void Init(HttpApplication application)
    {
      application.BeginRequest += Application_BeginRequest;
    }

    void Application_BeginRequest(object source, EventArgs e)
    {
      var application = (HttpApplication)source;
      if (application != null)
      {
        var context = application.Context;
        var filename = VirtualPathUtility.GetFileName(context.Request.FilePath);
        if (filename != null && filename.Equals("Preferences.xml", StringComparison.OrdinalIgnoreCase))
        {
          context.Response.AddHeader("Access-Control-Allow-Origin", "*");
        }
      }
    }

    public void Dispose()
    {

    }
  }
}
