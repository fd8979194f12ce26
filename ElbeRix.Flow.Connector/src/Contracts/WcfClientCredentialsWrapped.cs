namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// The client credentials of a WCF web-service connector as stored under its "ClientCredentials" key
    /// (the web-service connector itself is not in the code base): Windows, user-name and HTTP digest credentials.
    /// </summary>
    public class WcfClientCredentialsWrapped : ConnectorConfigurationSubSection
    {
        public WcfCredentialWrapped Windows { get; set; } = new WcfCredentialWrapped();

        public WcfCredentialWrapped UserName { get; set; } = new WcfCredentialWrapped();

        public WcfCredentialWrapped HttpDigest { get; set; } = new WcfCredentialWrapped();

        public static WcfClientCredentialsWrapped FromXml(string xml)
        {
            return FromXml<WcfClientCredentialsWrapped>(xml);
        }
    }

    public class WcfCredentialWrapped
    {
        public string UserName { get; set; }
    }
}
