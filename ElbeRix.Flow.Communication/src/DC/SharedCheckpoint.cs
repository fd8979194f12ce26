/*
 * A checkpoint with a title and a longer detail text.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedCheckpoint
    {
        public string DetailText { get; set; }
        public string Title { get; set; }
    }
}
