// Stand-in for NServiceKit.Common.Web (NServiceKit is not served): results a service returns or throws
// to control the HTTP status, content type and body.
using System;
using System.Net;

namespace NServiceKit.Common.Web
{
    public class HttpResult
    {
        public HttpResult(object response, string contentType)
        {
            Response = response;
            ContentType = contentType;
        }

        /// <summary>A string, byte[] or Stream is written as is; anything else as JSON.</summary>
        public object Response { get; set; }

        public string ContentType { get; set; }

        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;
    }

    /// <summary>Thrown (or returned) to answer with <see cref="StatusCode"/> and a named error.</summary>
    public class HttpError : Exception
    {
        public HttpError(int statusCode, string errorCode, string errorMessage)
            : base(errorMessage)
        {
            StatusCode = statusCode;
            ErrorCode = errorCode;
        }

        public int StatusCode { get; }

        public string ErrorCode { get; }
    }
}
