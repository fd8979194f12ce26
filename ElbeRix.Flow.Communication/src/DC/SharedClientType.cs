using System;
using System.Collections.Generic;
using System.Net;

namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>Kind of client a sitting was opened from. Names used by callers for the same client are aliases.</summary>
    public enum SharedClientType
    {
        ClientUnknown,
        Web,
        WebClient = Web,
        ClientWeb = Web,
        Browser = Web,
        Portal,
        PORTAL = Portal,
        ClientPortal = Portal,
        DESIGNER,
        PUSH,
        SERVICE,
        Server,
        MiddleTier,
        Mobile,
        Device,
        Android,
        Ios,
        WinCE,
        UniversalWindows,
        Local,
        RA,
        RegisterAddin = RA,
        Transient,
        FlowApi,
        IowApi,
        ApiConnector
    }
}
