/*
 * A grid result: column headers, plain rows, grouped rows, and a total count kept apart from the
 * lists.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class ResultViewModel
    {
        public List<GroupViewModel> Groups { get; set; }
        public List<HeaderViewModel> Headers { get; set; }
        public List<RowViewModel> Rows { get; set; }
        public int Total { get; set; }
    }
}
