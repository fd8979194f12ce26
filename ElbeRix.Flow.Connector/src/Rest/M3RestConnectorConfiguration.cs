namespace ElbeRix.Flow.Connector.Rest.M3.Configuration
{
    /// <summary>
    /// The stored settings of an M3 REST connector instance, as far as the server's upgrade companion reads them
    /// (the M3 REST connector itself is not in the code base).
    /// </summary>
    public class M3RestConnectorConfiguration : ConnectorConfiguration
    {
        [UserConfigurable]
        public M3RestAuthConfiguration Auth { get; set; } = new M3RestAuthConfiguration();
    }

    public class M3RestAuthConfiguration : ConnectorConfigurationSubSection
    {
        public M3RestAuthSettings AuthSettings { get; set; } = new M3RestAuthSettings();
    }

    /// <summary>How the connector signs in to M3: basic or OAuth, and which user property carries the M3 user.</summary>
    public class M3RestAuthSettings
    {
        public M3RestBasicSettings BasicSettings { get; set; } = new M3RestBasicSettings();

        public M3RestOAuthSettings OAuthSettings { get; set; } = new M3RestOAuthSettings();

        public M3RestSendM3UserSettings SendM3UserSettings { get; set; } = new M3RestSendM3UserSettings();
    }

    public class M3RestBasicSettings
    {
        public bool Enabled { get; set; }

        public string RuntimeUsername { get; set; }

        public string DesignTimeUsername { get; set; }
    }

    public class M3RestOAuthSettings
    {
        public bool Enabled { get; set; }

        public M3RestOAuthUserSettings RunTimeOAuthSettings { get; set; } = new M3RestOAuthUserSettings();

        public M3RestOAuthUserSettings DesignTimeOAuthSettings { get; set; } = new M3RestOAuthUserSettings();
    }

    public class M3RestOAuthUserSettings
    {
        public string Username { get; set; }
    }

    public class M3RestSendM3UserSettings
    {
        public string UserProp { get; set; }
    }
}
