/*
 * Pairs a system name with a user name in that system.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedSystemUser
    {
        public string System { get; set; }
        public string User { get; set; }
    }
}
