namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    using ElbeRix.Flow.ApiConnector;
    using System.ComponentModel;
        
    public partial class GenericOperations
    {
        [DisplayName("Document Library")]
        [TreeIcon("icon-doclib")]
        public partial class DocumentLibrary : GenericOperations
        {
        }
    }
}
