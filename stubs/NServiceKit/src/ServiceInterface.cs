// Stand-in for NServiceKit.ServiceInterface (NServiceKit is not served): the base class of services whose
// Get/Post/Put/Delete/Any methods take a routed request DTO, and the error body the app host writes.
using NServiceKit.ServiceHost;

namespace NServiceKit.ServiceInterface
{
    public abstract class Service
    {
        /// <summary>Set by the app host before the service method runs.</summary>
        public IRequestContext RequestContext { get; set; }
    }
}

namespace NServiceKit.ServiceInterface.ServiceModel
{
    public class ResponseStatus
    {
        public string ErrorCode { get; set; }

        public string Message { get; set; }
    }

    /// <summary>JSON body of a failed request.</summary>
    public class ErrorResponse
    {
        public ResponseStatus ResponseStatus { get; set; }
    }
}
