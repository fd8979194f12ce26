/*
 * Custom timeline settings; unset values fall back to width 50, fourteen following days and a
 * fixed title.
 */
namespace ElbeRix.Portal.PortletPlugin.Scheduler.Configuration
{
    public class CustomTimeline
    {
        public int ColumnWidth { get; set; } = 50;

        public int NoOfFollowingDays { get; set; } = 14;
        public string Title { get; set; } = "Custom Timeline";
    }
}
