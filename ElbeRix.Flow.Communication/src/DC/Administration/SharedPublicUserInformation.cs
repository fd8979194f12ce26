/*
 * Holds the outward details of a user: id, name, email and whether the account is active.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedPublicUserInformation
    {
        public bool Active { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string UserId { get; set; }
    }
}
