/*
 * Reports a failure as an ErrorCode with text, plus MessageBase's correlation id and user.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared
{
    public class ErrorResponseMessage : MessageBase
    {
        public ErrorCode Code { get; set; }
        public string Message { get; set; }
    }
}
