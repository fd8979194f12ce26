/*
 * Looks up a named application setting; Login receives an implementation through its constructor.
 */
namespace ElbeRix.Flow.Client.Web.Authenticator
{
    public interface IWebConfig
    {
        string GetAppConfigSetting(string name);
    }
}
