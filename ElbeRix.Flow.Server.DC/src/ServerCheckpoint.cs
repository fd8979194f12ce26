/*
 * Record of one checkpoint: title, text, reported time and the associated server user.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerCheckpoint
    {
        public DateTime Reported { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public ServerUser User { get; set; }
    }
}
