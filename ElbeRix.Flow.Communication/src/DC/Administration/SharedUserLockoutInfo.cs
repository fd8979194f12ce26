/*
 * Reports only whether a user is locked out.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedUserLockoutInfo
    {
        public bool IsLockedOut { get; set; }
    }
}
