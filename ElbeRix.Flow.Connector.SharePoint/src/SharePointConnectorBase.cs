namespace ElbeRix.Flow.Connector.SharePoint
{
    /// <summary>
    /// Base of the classes whose API methods the SharePoint connector offers.
    /// </summary>
    public abstract class SharePointConnectorBase
    {
    }
}
