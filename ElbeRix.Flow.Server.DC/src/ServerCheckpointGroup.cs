/*
 * Groups checkpoints under one reported time; Items is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerCheckpointGroup
    {
        public List<ServerCheckpoint> Items { get; set; }
        public DateTime Reported { get; set; }
    }
}
