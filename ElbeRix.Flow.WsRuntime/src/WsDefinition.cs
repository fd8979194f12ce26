/*
 * Settings for one service: WSDL address, credentials, the server name that replaces localhost in
 * the proxy URL, authentication and header type, SOAP protocol name and IsNullable stripping.
 */
using System.Net;

namespace ElbeRix.Flow.WsRuntime
{
    public class WsDefinition
    {
        public string Wsdl { get; set; }
        public NetworkCredential Credential { get; set; }
        public string ServerName { get; set; }
        public MaximoAuthenticationType AuthenticationType { get; set; }
        public MaximoAuthHeaderType AuthHeaderType { get; set; }
        public string SoapVersion { get; set; }
        public bool RemoveIsNullableXmlAttribute { get; set; }
    }
}
