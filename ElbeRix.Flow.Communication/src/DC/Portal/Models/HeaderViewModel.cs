/*
 * A grid column's field, title and hidden flag, set one by one after the parameterless constructor
 * or all at once through the other constructor.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    /// <summary>A column of a portal result grid.</summary>
    public class HeaderViewModel
    {
        public HeaderViewModel()
        {
        }

        public HeaderViewModel(string field, string title, bool hidden)
        {
            Field = field;
            Title = title;
            Hidden = hidden;
        }

        public string Field { get; set; }
        public string Title { get; set; }
        public bool Hidden { get; set; }
    }
}
