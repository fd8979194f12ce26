/*
 * Reads keys from the web application's appSettings; Get returns null when a key is absent.
 */
namespace ElbeRix.Flow.Client.Web.Authenticator
{
    using System.Web.Configuration;

    public class WebConfig : IWebConfig
    {
        public string GetAppConfigSetting(string name)
        {
            return WebConfigurationManager.AppSettings.Get(name);
        }
    }
}
