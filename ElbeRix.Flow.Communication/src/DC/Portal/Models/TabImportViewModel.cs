/*
 * Input of a tab import: the data as one string and connectors as string pairs.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class TabImportViewModel
    {
        public Dictionary<string, string> Connectors { get; set; }
        public string Data { get; set; }
    }
}
