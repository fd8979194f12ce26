using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    /// <summary>State of a server object version. Names used by callers for the same state are aliases.</summary>
    public enum ServerObjectVersionState
    {
        New,
        Created = New,
        NotCommitted = New,
        Committed,
        CheckIn = Committed,
        CheckedIn = Committed,
        Checked_in = Committed,
        Published,
        Released = Published,
        Active = Published,
        Approved = Published,
        Archived = Published,
        Test,
        UnReleased,
        Acquired,
        TakenFromUser,
        Discarded,
        Abandon = Discarded,
        Deleted
    }
}
