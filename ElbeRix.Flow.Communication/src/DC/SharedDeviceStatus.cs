/*
 * Lists the approval states of a device; Active is an alias with Approved's value.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public enum SharedDeviceStatus
    {
        Pending,
        Approved,
        Active = Approved,
        Blocked
    }
}
