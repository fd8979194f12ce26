namespace ElbeRix.Flow.Connector.UI
{
    /// <summary>The editor plug-in of the database connector: the SQL step editor.</summary>
    [FlowConnectorUI("database")]
    public class DatabaseConnectorUI : IFlowConnectorUI
    {
        public IFlowConnectorTaskEditor CreateTaskEditor(IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage)
        {
            return new DatabaseCommandEditor((DatabaseConnector)connectorInstance);
        }
    }
}
