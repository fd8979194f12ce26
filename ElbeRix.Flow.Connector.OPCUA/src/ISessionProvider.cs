using Opc.Ua;
using Opc.Ua.Client;

namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// Simple wrapper to include a file within the ElbeRix project to encapsulate the retrieval of the <see cref="ISession"/>-instance.
    /// Such an <see cref="ISession"/> provides direct access to live data.
    /// </summary>
    internal interface ISessionProvider
    {
        /// <summary>
        /// Encapsulated <see cref="ISession"/>-instance of the implementing class.
        /// </summary>
        ISession CurrentSession { get; }
    }
}
