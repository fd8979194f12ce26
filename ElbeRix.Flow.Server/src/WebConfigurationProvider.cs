/*
 * Opens the web application's root configuration ("~") through WebConfigurationManager and returns
 * it as a System.Configuration Configuration object.
 */
using System.Configuration;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.DotNet.Configuration;

namespace ElbeRix.Flow.Server {
  public class WebConfigurationProvider : IConfigurationProvider {
    public Configuration GetConfiguration() {
      return System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
    }
  }
}
