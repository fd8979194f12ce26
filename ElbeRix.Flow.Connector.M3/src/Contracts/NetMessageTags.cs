namespace ElbeRix.Flow.Connector.M3.Contracts
{
    /// <summary>
    /// Data-contract namespace of the M3 metadata contracts.
    /// </summary>
    internal static class NetMessageTags
    {
        public const string Namespace = "http://elberix.se/connector/m3/1.0";
    }
}
