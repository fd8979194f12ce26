using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// Access level of a user, ordered from no rights to full rights: the handlers let a user in when
    /// its level is not below the one they require. Names used by callers for the same level are aliases.
    /// </summary>
    public enum SharedAccessLevel
    {
        Blocked = 0,
        Any = 1,
        SharedAccessLevelNoRight = Any,
        Guest = 2,
        GUEST = Guest,
        User = 3,
        Connect = User,
        Basic = User,
        Regular = User,
        Read = User,
        DataSource = User,
        PerformWorkflows = User,
        ExecuteWorkflows = User,
        SharedAccessLevelNormalUser = User,
        Explicit = User,
        Designer = 4,
        Edit = Designer,
        Write = Designer,
        Configure = Designer,
        Publish = Designer,
        Official = Designer,
        SharedAccessLevelMaintain = Designer,
        ConnectorKey = Designer,
        Administrator = 5,
        Admin = Administrator,
        Administration = Administrator,
        ADMINISTRATION = Administrator,
        Full = Administrator,
        System = Administrator
    }
}
