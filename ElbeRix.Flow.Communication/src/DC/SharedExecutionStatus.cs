/*
 * Lists the states of an execution; Finished aliases Done, so the two compare equal.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public enum SharedExecutionStatus
    {
        Available,
        Reserved,
        Waiting,
        Rejected,
        Done,
        Finished = Done
    }
}
