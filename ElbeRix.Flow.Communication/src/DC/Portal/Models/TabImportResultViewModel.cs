/*
 * Result of a tab import: the Guid codes of the newly created tabs.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class TabImportResultViewModel
    {
        public List<Guid> NewTabCodes { get; set; }
    }
}
