using Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts;


namespace ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX
{
    /// <summary>
    /// Operations for the AX MetaData service interface.
    /// </summary>
    public interface IAXMetadataService : IApiConnectorMetadataService
    {
        /// <summary>
        /// Opens this instance.
        /// </summary>
        void Open();

         /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

        /// <summary>
        /// Gets the query metadata.
        /// </summary>
        /// <param name="name">The name.</param>
        QueryMetadata GetQueryMetadata(string name);
    }
}
