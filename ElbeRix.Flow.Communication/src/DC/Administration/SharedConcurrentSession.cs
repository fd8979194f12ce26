/*
 * One open session on the server: who is signed in, when they signed in, and the session's key.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConcurrentSession
    {
        public string LoggedUser { get; set; }
        public DateTime LoginTimestamp { get; set; }
        public Guid SessionKey { get; set; }
    }
}
