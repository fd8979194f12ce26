/*
 * Holds the column-name settings for assignment data; every property stays null until assigned,
 * since no defaults exist.
 */
namespace ElbeRix.Portal.PortletPlugin.Scheduler.Configuration
{
    public class AssignmentsDatasource
    {
        public string AssignmentIdColumnName { get; set; }
        public string ResourceIdColumnName { get; set; }
        public string UnitsColumnName { get; set; }
        public string TaskIdColumnName { get; set; }
    }
}
