/*
 * Holds the result of a credentials test: a success flag, a result type from the shared
 * administration contract, and a message.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace Elberix.Connector.Shared.Misc.Responses
{
    public class TestCredentialsResponse : MiscOperationResponse
    {
        public string Message { get; set; }
        public SharedConnectorTestResultType ResultType { get; set; }
        public bool Success { get; set; }
    }
}
