namespace ElbeRix.Flow.Connector.Rest.XMReality
{
    /// <summary>
    /// The stored settings of an XMReality connector instance, as far as the server's upgrade companion reads them
    /// (the XMReality connector itself is not in the code base).
    /// </summary>
    public class XMRealityConnectorConfiguration : ConnectorConfiguration
    {
        [UserConfigurable]
        public XMRealityAuthenticationConfiguration Authentication { get; set; } = new XMRealityAuthenticationConfiguration();
    }

    public class XMRealityAuthenticationConfiguration : ConnectorConfigurationSubSection
    {
        public string Email { get; set; }
    }
}
