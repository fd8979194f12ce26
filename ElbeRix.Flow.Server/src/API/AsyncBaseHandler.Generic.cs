/*
 * Runs the shared request pipeline for asynchronous JSON API handlers. A derived handler supplies
 * the expected HTTP method, a measurement key and the result-producing ProcessRequest overload,
 * and the base ProcessRequest wraps that call with timing, validation, failure mapping and
 * serialization. Control goes from the server-state check to the method check, then to the derived
 * ProcessRequest, and each outcome is passed to SendFailure or SendSuccess; the default versions
 * of both write a FlowServerResponse envelope through SerializeResponseToStream. One
 * TimeMeasurementNetworkServer is shared across these steps and is logged in the finally block.
 * AsyncHttpContextBaseHandler adapts ASP.NET's HttpContext so that handlers work against
 * HttpContextBase.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Routing;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.API
{
    /// <summary>
    /// Base implementation of IHttpHandler for data delivery
    /// </summary>
    /// <typeparam name="TResult">Type of data to deliver</typeparam>
    public abstract class AsyncBaseHandler<TResult> : AsyncBaseHandler
    {
        /// <summary>
        /// Method for getting delivery data
        /// </summary>
        /// <param name="context">Current HttpContext</param>
        /// <param name="timeMeasurement">TimeMeasurement</param>
        /// <returns>Delivery object</returns>
        public abstract Task<FlowServerResponse<TResult>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement);

        public abstract string GetExpectedHttpMethodType();
        protected abstract string GetPerformanceMeasurementKey();

        public override async Task ProcessRequest(HttpContextBase context)
        {
            // The measurement is created before anything else, so validation failures and
            // exceptions are timed and logged too. The key and the diagnostic context come from
            // the derived handler.
            using (var measurement = new TimeMeasurementNetworkServer(GetPerformanceMeasurementKey(), GetDiagnosticContext()))
            {
                var appContext = context.GetAppContext();
                try
                {
                    // The option read from the query string also decides, later in
                    // SerializeResponseToStream, which serializer writes the response.
                    measurement.MeasurementNetworkOption = context.Request.QueryString.GetMeasurementOption();

                    // Server state is checked before the HTTP method, so during archiving a
                    // request with the wrong method gets the unavailable failure rather than the
                    // method error.
                    var serverFailure = ValidateServerState();
                    if (serverFailure != null)
                    {
                        SendFailure(serverFailure, context.Response, measurement, appContext);
                        return;
                    }

                    // An ordinal string comparison against the value the derived class returns,
                    // such as "GET".
                    if (context.Request.HttpMethod != GetExpectedHttpMethodType())
                    {
                        SendFailure(ServerFailure.ServerCrush("Wrong method"), context.Response, measurement, appContext);
                        return;
                    }

                    var response = await ProcessRequest(context, measurement).ConfigureAwait(false);
                    // A null response is treated as a crash. The generated key goes into the log
                    // only and is not included in the message sent to the client.
                    if (response == null)
                    {
                        var id = Guid.NewGuid().ToShortGuid();
                        measurement.LogContextError($"Server api method exception (key: {id})");
                        SendFailure(ServerFailure.ServerCrush("Request resulted with null response."), context.Response, measurement, appContext);
                    }
                    else if (response.IsFailure)
                    {
                        SendFailure(response.Failure, context.Response, measurement, appContext);
                    }
                    else
                    {
                        // Gzip is used only when the server configuration allows it and
                        // Accept-Encoding contains "gzip". A missing header yields null, which
                        // fails the == true test.
                        await SendSuccess(response.Result, context.Response, measurement, appContext, 
                            appContext.MotherShip.ServerConfiguration.AllowGZip && context.Request.Headers["Accept-Encoding"]?.Contains("gzip") == true).ConfigureAwait(false);
                    }
                }
                catch (Exception exception)
                {
                    // The same short key appears in the log entry and, through GetUserMessage, in
                    // the message returned to the client, so a reported error can be matched to
                    // its log line.
                    var logKey = Guid.NewGuid().ToShortGuid();
                    measurement.LogContextError($"Server api method exception (key: {logKey})", exception);
                    SendFailure(ServerFailure.ServerCrush(GetUserMessage(exception, logKey)), context.Response, measurement, appContext);
                }
                finally
                {
                    // Runs on every path, including the early returns, so each request's
                    // measurement is logged.
                    measurement.Stop();
                    NcResolver.DiagnosticLogger.Log(measurement);
                }
            }
        }

        /// <summary>
        /// Derived handlers override this to attach a more specific diagnostic context, as
        /// GetCheckpoints does.
        /// </summary>
        protected virtual DiagnosticContext GetDiagnosticContext()
        {
            return new DiagnosticContextBasic();
        }

        /// <summary>
        /// Null means requests may be served. A non-null failure stops the pipeline before the
        /// derived handler runs.
        /// </summary>
        protected virtual FlowServerFailure ValidateServerState()
        {
            return Status == ServerStatus.Archiving ? ServerFailure.ServerUnavailable("Archiving in progress.") : null;
        }

        /// <summary>
        /// Failures are serialized without gzip whatever the client accepts. The extra header with
        /// an empty value is added after serialization.
        /// </summary>
        private static void SendFailure(FlowServerFailure flowServerFailure, HttpResponseBase response, TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext)
        {
            SerializeResponseToStream(new FlowServerResponse<TResult>(flowServerFailure), response, timeMeasurement, appContext, false);
            response.Headers.Add("8396AFEF-958A-4087-859E-6A6E2F0D4209", "");
        }

        /// <summary>
        /// The default writes the result as a JSON envelope and completes synchronously. Overrides
        /// can write something else or nothing, as WorkflowSubscriptionGetUpdate does.
        /// </summary>
        protected virtual Task SendSuccess(TResult result, HttpResponseBase response, TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext, bool supportGzip)
        {
            SerializeResponseToStream(new FlowServerResponse<TResult>(result), response, timeMeasurement, appContext, supportGzip);
            return Task.CompletedTask;
        }

        private static void SerializeResponseToStream<T>(FlowServerResponse<T> flowServerResponse, HttpResponseBase httpResponse, TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext, bool supportGzip)
        {
            // Timing stops before writing, so the measured duration leaves out serializing the
            // response body.
            timeMeasurement.Stop();

            // Buffering keeps the body in memory, so the Content-encoding header can still be
            // appended after serialization.
            httpResponse.BufferOutput = true;
            httpResponse.ContentType = "application/json";

            // With gzip, a GZipStream wraps the output stream. It must be closed at the end so
            // that the compressed data is completed.
            var stream = supportGzip ? new System.IO.Compression.GZipStream(httpResponse.OutputStream, System.IO.Compression.CompressionLevel.Fastest) : httpResponse.OutputStream;
            // MeasureOnly switches to the TypeNameHandler serializer; every other option uses the
            // regular serializer.
            if (timeMeasurement.MeasurementNetworkOption == TimeMeasurementNetworkOption.MeasureOnly)
            {
                appContext.MotherShip.TypeNameHandler.Serialize(flowServerResponse, stream);
            }
            else
            {
                appContext.MotherShip.Serializer.Serialize(flowServerResponse, stream);
            }

            if (supportGzip)
            {
                httpResponse.AppendHeader("Content-encoding", "gzip");
                // Accept-encoding is added to the vary headers only when a cache policy is
                // available, so caches keep compressed and plain copies apart.
                if (httpResponse.Cache?.VaryByHeaders != null)
                {
                    httpResponse.Cache.VaryByHeaders["Accept-encoding"] = true;
                }
            }
            stream.Close();
        }

        /// <summary>
        /// Imports an enum from request query string
        /// </summary>
        /// <typeparam name="T">An enum type, limited to providing struct trait.</typeparam>
        /// <param name="requestParameters">Requests contextual parameters.</param>
        /// <param name="key">String key for retrieving value from contextual parameters.</param>
        /// <param name="fallbackValue">Value returned if non-existent or unparsable value</param>
        /// <returns>Value of the element.</returns>
        protected T ImportEnumFallback<T>(System.Collections.Specialized.NameValueCollection requestParameters, string key, T fallbackValue) where T : struct, IConvertible
        {
            // The constraints also admit non-enum structs such as int, so the enum requirement is
            // checked at run time.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }

            var value = requestParameters[key];
            // A missing or empty value returns fallbackValue. Otherwise Enum.Parse is used, which
            // matches names case-sensitively and also accepts numeric strings such as "2".
            return string.IsNullOrEmpty(value) ? fallbackValue : (T)Enum.Parse(typeof(T), value);
        }

        protected virtual string GetUserMessage(Exception ex, string logKey)
        {
            // Example: an exception whose user message is "Timeout", with key abc123, yields
            // "Timeout", a new line, then "(log key: abc123)".
            return ex.GetUserMessage() + System.Environment.NewLine + $"(log key: {logKey})";
        }
    }

    /// <summary>
    /// Adapts ASP.NET's asynchronous handler entry point by wrapping the live HttpContext in
    /// HttpContextWrapper.
    /// </summary>
    public abstract class AsyncHttpContextBaseHandler : HttpTaskAsyncHandler
    {
        public abstract Task ProcessRequest(HttpContextBase context);

        public override async Task ProcessRequestAsync(HttpContext context)
        {
            var contextBase = new HttpContextWrapper(context);
            await ProcessRequest(contextBase).ConfigureAwait(false);
        }

        /// <summary>
        /// False makes ASP.NET use a new handler instance for each request instead of reusing one.
        /// </summary>
        public override bool IsReusable => false;
    }
}
