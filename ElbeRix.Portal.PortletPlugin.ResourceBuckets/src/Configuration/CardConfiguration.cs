/*
 * Holds the card layout settings: a header row and four data rows, each a Guid code with a label
 * and text, plus a list of TooltipFieldConfiguration fields.
 */
using ElbeRix.Portal.Interfaces.Configuration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration
{
    public class CardConfiguration
    {
        public CardDataRow DataRowHeader { get; set; }
        public CardDataRow DataRowOne { get; set; }
        public CardDataRow DataRowTwo { get; set; }
        public CardDataRow DataRowThree { get; set; }
        public CardDataRow DataRowFour { get; set; }

        public List<TooltipFieldConfiguration> Fields { get; set; }


        /// <summary>
        /// Fields starts as an empty list so callers can add to it at once, while every data row
        /// stays null until assigned.
        /// </summary>
        public CardConfiguration()
        {
            Fields = new List<TooltipFieldConfiguration>();

            DataRowHeader = null;
            DataRowOne = null;
            DataRowTwo = null;
            DataRowThree = null;
            DataRowFour = null;
        }
    }
    public class CardDataRow
    {
        public System.Guid Code { get; set; }
        public string Label { get; set; }
        public string Text { get; set; }
    }
}
