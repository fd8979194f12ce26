/*
 * Holds the Chart2 plugin code and display description as string constants.
 */
namespace ElbeRix.Portal.PortletPlugin.Chart2
{
    public static class Chart2Constants
    {
        public const string Code = "Chart2";

        public const string Description = "Chart 2.0";
    }
}
