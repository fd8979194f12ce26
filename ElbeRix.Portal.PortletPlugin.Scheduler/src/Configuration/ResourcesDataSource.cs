/*
 * Holds the column-name settings for resource data: id, title and group, each null until assigned.
 */
namespace ElbeRix.Portal.PortletPlugin.Scheduler.Configuration
{
    public class ResourcesDatasource
    {
        public string ResourceIdColumnName { get; set; }
        public string ResourceTitleColumnName { get; set; }
        public string ResourceGroupColumnName { get; set; }
    }
}
