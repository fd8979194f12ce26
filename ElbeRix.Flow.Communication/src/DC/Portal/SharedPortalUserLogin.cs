/*
 * A user's login name paired with the full name to display.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalUserLogin
    {
        public string FullUserName { get; set; }
        public string Login { get; set; }
    }
}
