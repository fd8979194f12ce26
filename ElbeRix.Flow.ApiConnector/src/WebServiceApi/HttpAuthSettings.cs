namespace ElbeRix.Flow.ApiConnector.WebServiceApi
{
    /// <summary>
    /// How the design time calls of a web service API connector sign in: basic authentication or
    /// an OAuth2 password grant; SettingToUse ("BasicSettings" or "OAuthSettings") says which applies.
    /// </summary>
    public class HttpAuthSettings
    {
        public bool Enabled { get; set; }

        public string SettingToUse { get; set; }

        public BasicSettings BasicSettings { get; set; }

        public OAuthPasswordGrantSettings OAuthSettings { get; set; }
    }

    public class BasicSettings
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }

    public class OAuthPasswordGrantSettings
    {
        public string TokenEndpoint { get; set; }

        public string ClientID { get; set; }

        public string ClientSecret { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string[] Scopes { get; set; }
    }
}
