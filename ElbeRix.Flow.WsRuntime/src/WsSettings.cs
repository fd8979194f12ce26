namespace ElbeRix.Flow.WsRuntime
{
    /// <summary>How the generated SOAP client authenticates: HTTP basic credentials, or a Base64 header (see <see cref="MaximoAuthHeaderType"/>).</summary>
    public enum MaximoAuthenticationType
    {
        Basic,
        Base64
    }

    /// <summary>The header that carries the Base64 credentials.</summary>
    public enum MaximoAuthHeaderType
    {
        MAXAUTH,
        Authorization
    }

    /// <summary>The SOAP version a user picks for a service.</summary>
    public enum SoapVersion
    {
        Soap11,
        Soap12
    }

    /// <summary>The scheme of the service's WSDL address.</summary>
    public enum ProtocolType
    {
        Http,
        Https
    }

    /// <summary>Whether SOAP requests and responses are written to files, and where.</summary>
    public interface ILoggingConfiguration
    {
        bool LogRequests { get; }
        bool LogResponses { get; }
        string LogFilePath { get; }
    }
}
