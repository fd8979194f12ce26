/*
 * An export selection of workflow Guids and connector strings, with one further string value.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class ExportViewModel
    {
        public List<string> Connectors { get; set; }
        public string Value { get; set; }
        public List<Guid> Workflows { get; set; }
    }
}
