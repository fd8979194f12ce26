using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Responses
{
    public class TestCredentialsResponse : MiscOperationResponse
    {
        public string Message { get; set; }
        public string ResultType { get; set; }
        public bool Success { get; set; }
    }
}
