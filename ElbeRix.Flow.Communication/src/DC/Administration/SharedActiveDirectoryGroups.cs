/*
 * A directory group, given as a distinguished name paired with a friendly display name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedActiveDirectoryGroups
    {
        public string DistinguishedName { get; set; }
        public string FriendlyName { get; set; }
    }
}
