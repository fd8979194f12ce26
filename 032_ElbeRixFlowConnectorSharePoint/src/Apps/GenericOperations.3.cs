namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    using ElbeRix.Flow.ApiConnector;
    using System.ComponentModel;
    
    [TreeIcon("icon-root")]
    [DisplayName("Generic operations")]
    public partial class GenericOperations
    {

    }

}
