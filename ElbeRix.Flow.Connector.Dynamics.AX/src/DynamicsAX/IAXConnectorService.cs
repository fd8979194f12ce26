using ElbeRix.Flow.Connector.Dynamics.AX.Contracts;
using ElbeRix.Flow.Engine.Runtime;


namespace ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX
{
    /// <summary>
    /// Operations for the AX Connection service interface.
    /// </summary>
    public interface IAXConnectorService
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
        /// Executes the table operation.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="trinketSpace"> Contains all runtime variables and their values at runtime.</param>
        void ExecuteTableOperation(AXTableOperation operation, ITrinketSpace trinketSpace);


        /// <summary>
        /// Executes the class object.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="trinketSpace"> Contains all runtime variables and their values at runtime.</param>
        object ExecuteClassMethod(AXClassOperation operation, ITrinketSpace trinketSpace);
        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

    }
}
