/*
 * Outcome kinds of a connector credentials test, from partial settings and connect failures to the
 * results of connecting with authentication.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public enum SharedConnectorTestResultType
    {
        PartialSettings,
        ConnectFailure,
        AuthenticationFailed,
        ConnectSuccessAuthenticationNotChecked,
        ConnectSuccessAuthenticationSuccess,
        ConnectSuccessAuthenticationUnknown
    }
}
