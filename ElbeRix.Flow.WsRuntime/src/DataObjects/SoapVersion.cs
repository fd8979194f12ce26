namespace ElbeRix.Flow.WsRuntime.DataObjects
{
    /// <summary>
    /// The protocol names the service description importer takes (<see cref="WsDefinition.SoapVersion"/>):
    /// "Soap" for SOAP 1.1, "Soap12" for SOAP 1.2.
    /// </summary>
    public static class SoapVersion
    {
        public const string Soap = "Soap";
        public const string Soap12 = "Soap12";
    }
}
