namespace ElbeRix.Flow.Connector.BarTender.Contracts
{
    /// <summary>
    /// The data contract namespace of the BarTender connector's contracts.
    /// </summary>
    internal static class Connector
    {
        public const string ConnectorNamespace = "http://elberix.se/connector/bartender/1.0";
    }
}
