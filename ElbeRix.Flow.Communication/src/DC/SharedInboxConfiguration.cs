/*
 * Describes an inbox by identifier, multilanguage title and description, icon string, colour index
 * and a list of workflow sieves.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedInboxConfiguration
    {
        /// <summary>
        /// A plain int that is not range-checked here.
        /// </summary>
        public int ColorIndex { get; set; }
        public SharedMultilanguageString Description { get; set; }
        public string IconString { get; set; }
        public Guid Identifier { get; set; }
        public List<SharedInboxWorkflowSieve> Sieves { get; set; }
        public SharedMultilanguageString Title { get; set; }
    }
}
