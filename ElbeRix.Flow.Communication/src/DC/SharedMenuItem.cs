/*
 * A menu entry with an optional inbox and an optional workflow header; IsInbox tests only
 * InboxOrNull.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedMenuItem
    {
        public SharedInboxConfiguration InboxOrNull { get; set; }
        public SharedWorkflowHeader WorkflowHeaderOrNull { get; set; }
        public bool IsInbox() => InboxOrNull != null;
    }
}
