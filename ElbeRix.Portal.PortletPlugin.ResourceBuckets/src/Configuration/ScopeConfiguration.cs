/*
 * Holds the bucket scale settings, each with an initializer default.
 */
namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration
{

    public class ScopeConfiguration
    {
        public int MonthVolume { get; set; } = 160;
        public int WeekVolume { get; set; } = 40;
        public int DayVolume { get; set; } = 8;
        /// <summary>
        /// Stored as the enum's name, so the default is the text "Days"; BucketModes is internal,
        /// so other assemblies see only the string.
        /// </summary>
        public string DefaultMode { get; set; } = BucketModes.Days.ToString();
        public int DefaultNoOfMonths { get; set; } = 3;
        public int DefaultNoOfWeeks { get; set; } = 5;
        public int DefaultNoOfDays { get; set; } = 7;
        public int BucketMinHeight { get; set; } = 55;
    }
    enum BucketModes
    {
        Days,
        Weeks,
        Months
    }
}
