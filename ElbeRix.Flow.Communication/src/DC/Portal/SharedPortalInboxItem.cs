/*
 * An inbox as the portal lists it: identifier and title.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalInboxItem
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
