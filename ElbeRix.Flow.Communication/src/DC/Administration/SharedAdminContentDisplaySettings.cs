/*
 * Display switches for administration content; the only switch is whether the LDAP configuration
 * is shown.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedAdminContentDisplaySettings
    {
        public bool DisplayLDAPConfig { get; set; }
    }
}
