/*
 * Describes what a Kanban card shows: a header row, up to four further data rows and a tooltip. A
 * null row means that row is not configured.
 */
using ElbeRix.Portal.Interfaces.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Configuration
{
    public class CardConfiguration
    {
        /// <summary>
        /// Rows start null, but the tooltip object is created, so a new configuration can reach
        /// TooltipConfiguration without a null check.
        /// </summary>
        public CardConfiguration()
        {
            DataRowHeader = null;
            DataRowOne = null;
            DataRowTwo = null;
            DataRowThree = null;
            DataRowFour = null;
            TooltipConfiguration = new TooltipConfiguration();
        }

        public CardDataRow DataRowHeader { get; set; }

        public CardDataRow DataRowOne { get; set; }
        
        public CardDataRow DataRowTwo { get; set; }
        
        public CardDataRow DataRowThree { get; set; }

        public CardDataRow DataRowFour { get; set; }

        public TooltipConfiguration TooltipConfiguration { get; set; }
    }
}
