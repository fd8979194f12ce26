/*
 * Links an event name and a login to a workflow version, with start parameters held as one string.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedEventConfiguration
    {
        public string EventName { get; set; }
        public string Login { get; set; }
        public string StartParameters { get; set; }
        public Guid WorkflowVersionIdentifier { get; set; }
    }
}
