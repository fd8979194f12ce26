using System.Data;
using Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts;

using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Runtime;


namespace ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX
{
    /// <summary>
    /// Operations for the AX Query service interface.
    /// </summary>
    public interface IAXQueryService
    {
        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        AXConnectorConfig Configuration { get; set; }


        /// <summary>
        /// Opens this instance.
        /// </summary>
        void Open();

        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="operation">The operation.</param>
        DataSet ExecuteQuery(QueryMetadata query, OperationDescription operation, ITrinketSpace trinketSpace);

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

    }
}
