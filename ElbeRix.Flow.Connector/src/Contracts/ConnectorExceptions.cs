using System;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// A connector step failed; ConnectorInfo names the connector for the log.
    /// </summary>
    [Serializable]
    public class ConnectorException : Exception
    {
        public ConnectorException() { }

        public ConnectorException(string message) : base(message) { }

        public ConnectorException(string message, Exception innerException) : base(message, innerException) { }

        protected ConnectorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public string ConnectorInfo { get; set; }
    }

    /// <summary>
    /// The connector instance configuration is missing or invalid.
    /// </summary>
    [Serializable]
    public class ConnectorConfigurationException : ConnectorException
    {
        public ConnectorConfigurationException(string message) : base(message) { }
    }

    /// <summary>
    /// The outside system rejected the given user name and password.
    /// </summary>
    [Serializable]
    public class AuthenticationFailedException : ConnectorException
    {
        public AuthenticationFailedException() : base("Authentication failed.") { }

        public AuthenticationFailedException(string message) : base(message) { }

        protected AuthenticationFailedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// An error of an outside library that is passed on by its message only, so it can cross
    /// application domains and processes.
    /// </summary>
    [Serializable]
    public class PortableConnectorException : ConnectorException
    {
        public PortableConnectorException(string message) : base(message) { }

        protected PortableConnectorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// The connector service could not sign in to its system with the user's client credentials (token);
    /// the client is asked to authenticate again.
    /// </summary>
    [Serializable]
    public class ClientAuthenticationFailedException : Exception
    {
        public ClientAuthenticationFailedException() : base("Client authentication at the connector failed") { }

        public Guid ConnectorId { get; set; }

        public string ConnectorName { get; set; }
    }
}
