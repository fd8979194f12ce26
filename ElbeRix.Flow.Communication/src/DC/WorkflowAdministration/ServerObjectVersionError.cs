/*
 * Lists version check outcomes None, Warning and Error, each with an alias that shares its value.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public enum ServerObjectVersionError
    {
        None,
        NoError = None,
        Warning,
        ContainsWarning = Warning,
        Error,
        ContainsBlocker = Error
    }
}
