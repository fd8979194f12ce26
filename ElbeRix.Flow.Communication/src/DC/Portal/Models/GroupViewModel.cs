/*
 * One group of grid rows: the field grouped by, its value, and the rows in it.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class GroupViewModel
    {
        public string field { get; set; }
        public List<RowViewModel> items { get; set; }
        public string value { get; set; }
    }
}
