/*
 * Describes a handover of a workflow from one user to a list of recipients at a given time.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedHandoverEvent
    {
        public string HandoverUser { get; set; }
        public List<string> Recipients { get; set; }
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// A sequence of pairs rather than a dictionary, so duplicate variable names are not
        /// rejected.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Variables { get; set; }
        public string WorkflowName { get; set; }
    }
}
