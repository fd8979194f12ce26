/*
 * Serves one HTTP request for typed API handlers. It rejects the request while the store is
 * archiving or when the HTTP method is not the expected one. Otherwise it calls the subclass's
 * ProcessRequest overload and writes the result or failure as a JSON FlowServerResponse<TResult>.
 * Once the app context is read, the work runs in a try whose finally stops and logs the request's
 * time measurement. Exceptions become server-crush failures carrying a log key that matches the
 * logged error.
 */
using System;
using System.Web;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Client;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.API
{
    /// <summary>
    /// Base implementation of IHttpHandler for data delivery
    /// </summary>
    public abstract class BaseHandler : HttpContextBaseHandler
    {
        protected enum ServerStatus
        {
            Available, Archiving
        }
    }

    /// <summary>
    /// TResult is the payload type; both success and failure replies are wrapped in
    /// FlowServerResponse&lt;TResult&gt;, so clients always read one shape.
    /// </summary>
    public abstract class BaseHandler<TResult> : BaseHandler
    {
        /// <summary>
        /// Method for getting delivery data
        /// </summary>
        /// <param name="context">Current HttpContext</param>
        /// <param name="timeMeasurement">TimeMeasurement</param>
        /// <returns>Delivery object</returns>
        public abstract FlowServerResponse<TResult> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement);

        /// <summary>
        /// Compared with Request.HttpMethod by ordinal, case-sensitive string inequality; any
        /// mismatch gives a "Wrong method" failure.
        /// </summary>
        public abstract string GetExpectedHttpMethodType();
        /// <summary>
        /// Key under which each request's time measurement is logged.
        /// </summary>
        protected abstract string GetPerformanceMeasurementKey();

        public override void ProcessRequest(HttpContextBase context)
        {
            using (var measurement = new TimeMeasurementNetworkServer(GetPerformanceMeasurementKey(), GetDiagnosticContext()))
            {
                var appContext = context.GetAppContext();
                try
                {
                    // The option read here later picks the serializer for the reply.
                    measurement.MeasurementNetworkOption = context.Request.QueryString.GetMeasurementOption();

                    // Checked before the HTTP method, so while archiving every request gets the
                    // unavailable failure, whatever its method.
                    var serverFailure = ValidateServerState(appContext.MotherShip.DataSource);
                    if (serverFailure != null)
                    {
                        SendFailure(serverFailure, context.Response, measurement, appContext);
                        return;
                    }

                    if (context.Request.HttpMethod != GetExpectedHttpMethodType())
                    {
                        SendFailure(ServerFailure.ServerCrush("Wrong method"), context.Response, measurement, appContext);
                        return;
                    }

                    // The same measurement is handed to the subclass, so its timing lands in this
                    // request's log record.
                    var response = ProcessRequest(context, measurement);
                    // A null response is logged under a fresh key and answered as a crash, but
                    // that key is not put in the user message.
                    if (response == null)
                    {
                        var id = Guid.NewGuid().ToShortGuid();
                        measurement.LogContextError($"Server api method exception (key: {id})");
                        SendFailure(ServerFailure.ServerCrush("Request resulted with null response."), context.Response, measurement, appContext);
                    }
                    else
                    {
                        // The failure goes through SendFailure and the result through the
                        // overridable SendSuccess.
                        response
                            .WhenFailure(failure => SendFailure(failure, context.Response, measurement, appContext))
                            .WhenSuccess(r => SendSuccess(r, context.Response, measurement, appContext));
                    }
                }
                catch (FlowClientUserMessageException ex)
                {
                    // Caught before the general handler so the exception's IsUserError flag is
                    // passed to the failure.
                    SendFailure(ServerFailure.ServerCrush(CreateUserMessageWithLogKey(measurement, ex), ex.IsUserError), context.Response, measurement, appContext);
                }
                catch (Exception exception)
                {
                    SendFailure(ServerFailure.ServerCrush(CreateUserMessageWithLogKey(measurement, exception)), context.Response, measurement, appContext);
                }
                finally
                {
                    // SerializeResponseToStream already stops it before writing; stopping here
                    // also covers requests that threw before any reply was written.
                    measurement.Stop();
                    NcResolver.DiagnosticLogger.Log(measurement);
                }
            }
        }

        /// <summary>
        /// Override to give the measurement a richer diagnostic context; the default is a basic
        /// one.
        /// </summary>
        protected virtual DiagnosticContext GetDiagnosticContext()
        {
            return new DiagnosticContextBasic();
        }

        private FlowServerFailure ValidateServerState(IServerDataSource serverDataSource)
        {
            var extendedServerDataSource = serverDataSource as IExtendedServerDataSource;

            // Null means the server may serve. A source that is not an IExtendedServerDataSource
            // counts as available, and "== true" turns the null from ?. into false.
            return extendedServerDataSource?.IsArchiving() == true ? ServerFailure.ServerUnavailable("Archiving in progress.") : null;
        }

        private static void SendFailure(FlowServerFailure flowServerFailure, HttpResponseBase response, TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext)
        {
            SerializeResponseToStream(new FlowServerResponse<TResult>(flowServerFailure), response, timeMeasurement, appContext);
            response.Headers.Add("8396AFEF-958A-4087-859E-6A6E2F0D4209", "");
        }

        protected virtual void SendSuccess(TResult result, HttpResponseBase response, TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext)
        {
            SerializeResponseToStream(new FlowServerResponse<TResult>(result), response, timeMeasurement, appContext);
        }

        /// <summary>
        /// Timing stops first, so the logged time excludes serialization.
        /// </summary>
        private static void SerializeResponseToStream<T>(FlowServerResponse<T> flowServerResponse, HttpResponseBase httpResponse, TimeMeasurementNetworkServer timeMeasurement, IAppContext appContext)
        {
            timeMeasurement.Stop();

            httpResponse.BufferOutput = true;
            httpResponse.ContentType = "application/json";

            // MeasureOnly writes through the TypeNameHandler serializer; any other option uses the
            // regular Serializer.
            if (timeMeasurement.MeasurementNetworkOption == TimeMeasurementNetworkOption.MeasureOnly)
            {
                appContext.MotherShip.TypeNameHandler.Serialize(flowServerResponse, httpResponse.OutputStream);
            }
            else
            {
                appContext.MotherShip.Serializer.Serialize(flowServerResponse, httpResponse.OutputStream);
            }
            
            // The output stream is closed here, so nothing can be added to the body after this
            // call.
            httpResponse.OutputStream.Close();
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
            // The generic constraint cannot limit T to enums, so this runtime check does.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }

            var value = requestParameters[key];
            // Only a missing or empty value yields fallbackValue. For example, "mode=" with key
            // "mode" returns the fallback, while "mode=Fast" is parsed case-sensitively by
            // Enum.Parse.
            return string.IsNullOrEmpty(value) ? fallbackValue : (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// Logs the exception under a new short Guid key and returns the user message with "(log
        /// key: id)" on a new line, so a reported message can be matched to its log entry.
        /// </summary>
        private static string CreateUserMessageWithLogKey(TimeMeasurementNetworkServer measurement, Exception ex)
        {
            var id = Guid.NewGuid().ToShortGuid();
            measurement.LogContextError($"Server api method exception (key: {id})", ex);
            return ex.GetUserMessage() + System.Environment.NewLine + $"(log key: {id})";
        }
    }
}
