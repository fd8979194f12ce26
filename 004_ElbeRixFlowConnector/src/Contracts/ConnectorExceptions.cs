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
    }

    /// <summary>
    /// An error of an outside library that is passed on by its message only, so it can cross
    /// application domains and processes.
    /// </summary>
    [Serializable]
    public class PortableConnectorException : ConnectorException
    {
        public PortableConnectorException(string message) : base(message) { }
    }
}
