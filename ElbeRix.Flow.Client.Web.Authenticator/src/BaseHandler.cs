/*
 * Runs a subclass's asynchronous authentication from ASP.NET's synchronous handler entry point and
 * writes the outcome as JSON. ProcessRequest blocks on ProcessRequestAsync and then sends either a
 * failure or a success. Any exception is turned into a failure built from ServerFailure. Both
 * paths wrap the payload in a fresh WebAuthenticationResponse and serialize it into the buffered
 * output stream, which is then closed.
 */
namespace ElbeRix.Flow.Client.Web.Authenticator
{
    using System;
    using System.Threading.Tasks;
    using System.Web;

    using ElbeRix.Flow.Communication.Failures;
    using ElbeRix.Framework.Json;
    using ElbeRix.Framework.Serialization;

    public abstract class BaseHandler : IHttpHandler
    {
        #region Properties
        public abstract Task<WebAuthenticationResponse> ProcessRequestAsync(HttpContext context);

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
        #endregion

        #region Public Methods        
        public void ProcessRequest(HttpContext context)
        {
            try
            {                
                // Task.Run starts the async method on a thread-pool thread with no request
                // synchronization context, so its continuations can complete while this request
                // thread is blocked in GetResult.
                WebAuthenticationResponse response = Task.Run(() =>
                {
                    return this.ProcessRequestAsync(context);
                }).GetAwaiter().GetResult();

                // Only Failure is checked, so a response with neither property set is sent as a
                // success with a null Result.
                if (response.Failure != null)
                {
                    SendFailure(response.Failure, context.Response);
                } else
                {
                    SendSuccess(response.Result, context.Response);
                }
            }
            catch (Exception exception)
            {
                // Only the exception message is passed on; the stack trace is not written to the
                // response.
                var serverCrash = ServerFailure.ServerCrush(exception.Message);

                var webAuthenticationResponse = new WebAuthenticationFailure()
                {
                    Message = serverCrash.Message(),
                    DetailText = serverCrash.DetailText
                };

                SendFailure(webAuthenticationResponse, context.Response);
            }
        }

        private static void SendFailure(WebAuthenticationFailure failure, HttpResponse response)
        {
            var webAuthenticationResponse = new WebAuthenticationResponse()
            {
                Failure = failure
            };

            SerializeResponseToStream(webAuthenticationResponse, response);            
        }

        protected virtual void SendSuccess(WebSharedSessionDto result, HttpResponse response)
        {
            var webAuthenticationResponse = new WebAuthenticationResponse()
            {
                Result = result
            };

            SerializeResponseToStream(webAuthenticationResponse, response);            
        }
        #endregion

        #region Private Methods
        private static void SerializeResponseToStream(WebAuthenticationResponse flowServerResponse, HttpResponse httpResponse)
        {
            // Allocate all of the server response as a single byte array.
            httpResponse.BufferOutput = true;
            httpResponse.ContentType = "application/json";

            ISerializer serializer = new JsonDotNetSerializer();
            serializer.Serialize(flowServerResponse, httpResponse.OutputStream);
            // Closing the output stream ends the body, so nothing can be written to it after this
            // call.
            httpResponse.OutputStream.Close();
        }
        #endregion
    }
}
