/*
 * Names the id and description columns of the resource data source; both start null.
 */
namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration
{
    public class ResourcesDatasource
    {
        public string ResourceIdColumnName { get; set; }
        public string ResourceDecriptionColumnName { get; set; }
        public ResourcesDatasource()
        {
        }
    }
}
