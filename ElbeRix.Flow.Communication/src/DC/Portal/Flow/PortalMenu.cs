/*
 * A menu as the portal lists it: string identifier and title.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Flow
{
    public class PortalMenu
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
