using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>Licence kind of a user account. Names used by callers for the same kind are aliases.</summary>
    public enum SharedUserType
    {
        User,
        Normal = User,
        Full,
        Workflow,
        LimitedByWorkflow = Workflow,
        App,
        Application = App,
        Machine,
        Transaction,
        Portal,
        PortalAnonymous,
        Public,
        Kiosk,
        BuiltIn,
        Default,
        ApiConnector,
        Integration,
        Admin,
        ApplicationPackage,
        ImpersonationSystem
    }
}
