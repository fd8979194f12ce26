/*
 * A message pushed to the portal: header, content, the internal name of the target portlet and an
 * action string.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.PushNotifications
{
    public class PushEventModel
    {
        public string MessageContent { get; set; }
        public string MessageHeader { get; set; }
        public string PortletInternalName { get; set; }
        public string Action { get; set; }
    }
}
