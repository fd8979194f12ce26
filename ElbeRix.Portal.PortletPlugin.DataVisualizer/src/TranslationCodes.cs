namespace ElbeRix.Portal.PortletPlugin.DataVisualizer
{
    using System;

    /// <summary>
    /// Builds translation keys from a portlet code.
    /// </summary>
    internal static class TranslationCodes
    {
        /// <summary>
        /// This method gets the description code
        /// </summary>
        /// <returns>The description code a string</returns>
        public static string Description(Guid portletCode) => $"{portletCode}-Description";
    }
}
