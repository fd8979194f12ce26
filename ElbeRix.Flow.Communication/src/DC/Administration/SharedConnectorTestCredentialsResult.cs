/*
 * Outcome of a credentials test: a success flag, a message and a finer ResultType.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorTestCredentialsResult
    {
        public string Message { get; set; }
        public bool Success { get; set; }
        public SharedConnectorTestResultType ResultType { get; set; }
    }
}
