/*
 * Carries a single integer identifier for a tab.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class TabBaseViewModel
    {
        public int Id { get; set; }
    }
}
