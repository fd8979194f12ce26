/*
 * Runs a published workflow for a caller authenticated by a Basic authorization header, and writes
 * the result as JSON or as a file. Inputs come from the query string on GET and from a JSON body
 * otherwise. ProcessRequest turns failures raised in its body into an unsuccessful
 * ExecutionResponse with an error message. The clean-up callback it returns runs in
 * ProcessRequestAsync's finally block after the response is written, so workflow output stays
 * available while it is serialized or streamed.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.Util;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.API.RPC
{
    public class ExecuteJsonAuthenticated : HttpTaskAsyncHandler
    {
        /// <summary>
        /// False tells ASP.NET not to reuse this handler instance for another request.
        /// </summary>
        public override bool IsReusable => false;

        public override async Task ProcessRequestAsync(HttpContext context)
        {
            // Despite its name, this local holds the MotherShip, not the app context itself.
            var appContext = context.GetAppContext().MotherShip;

            // ProcessRequest takes plain request parts rather than the HttpContext, so it can run
            // against any stream and collections.
            var result = await ProcessRequest(appContext, context.Request.InputStream, context.Request.HttpMethod,
                    context.Request.Path, context.Request.QueryString, context.Request.Headers,
                    appContext.JsonTrinketSerializer)
                .ConfigureAwait(false);

            try
            {
                // Only successful runs can take the file path, because failed responses never
                // carry Results.
                if (result.Result.IsSuccess && result.Result.OutputType == SharedWorkflowOutputType.File)
                {
                    var file = await result.Result.Results.ToWorkflowOutputResponse();
                    await file.WriteWorkflowResponseToHttpResponse(context.Response).ConfigureAwait(false);
                    // Returning here still runs the finally block, so clean-up happens after the
                    // file has been written.
                    return;
                }

                context.Response.ContentType = "application/json";
                // Every other case, failures included, is written as the serialized
                // ExecutionResponse with IsSuccess and Error.
                context.Response.Write(appContext.JsonTrinketSerializer.Serialize(result.Result));
            }
            finally
            {
                // For failed runs the callback is null, so this does nothing.
                await result.CleanUp();
            }
        }

        /// <summary>
        /// Returns the code of the first configured language, or an empty string when no languages
        /// are configured.
        /// </summary>
        private string GetDefaultLanguageCode(IEnvironmentConfigurationSource environmentConfigurationSource)
             => environmentConfigurationSource.GetLanguages().FirstOrDefault()?.Code ?? string.Empty;

        public async Task<ProcessExecutionResult<ExecutionResponse>> ProcessRequest(IMotherShip appContext,
            Stream inputStream, string httpMethod, string requestPath, NameValueCollection queryString,
            NameValueCollection headers, JsonTrinketSerializer serializer)
        {
            try
            {
                // A missing or non-Basic header throws here, and the catch below turns that into
                // an error response.
                ParseAuthorizationHeaderOrThrow(headers, out var username, out var password);

                using var reader = new StreamReader(inputStream);

                // The input is parsed before the user is looked up, so malformed input fails even
                // for valid credentials.
                TrinketDictionary input = GetInputTrinketDictionary(httpMethod, queryString, serializer, reader);

                // The workflow id is parsed from the last path segment: for a path a/b/X it comes
                // from X, and a trailing slash leaves an empty segment.
                Guid workflow = requestPath.Split('/').Last().ParseShortGuid();

                // An unknown user gets the same message as a wrong password, and so does each
                // refusal below.
                var actingUser = appContext.UserService.GetOrNull(username) ??
                                 throw new InvalidOperationException("Invalid user or password.");

                // The user's own language is used when it is set; otherwise the first configured
                // language applies.
                var languageCode = actingUser.Language.IfNullOrEmpty(
                    GetDefaultLanguageCode(appContext.DataSource.EnvironmentConfigurationSource));

                // Users flagged with AdAuthenticate are refused, because this route checks only a
                // stored password hash.
                if (actingUser.AdAuthenticate)
                {
                    throw new InvalidOperationException("Invalid user or password.");
                }

                // An empty stored hash is rejected before VerifyHash is called, so an account
                // without a local password cannot authenticate here.
                if (string.IsNullOrEmpty(actingUser.PasswordHash) ||
                    !HashProvider.VerifyHash(password, actingUser.PasswordHash))
                {
                    throw new InvalidOperationException("Invalid user or password.");
                }

                // Despite the Async name, the value is compared directly with Guid.Empty, which
                // means the workflow has no active version.
                var workflowVersion = appContext.WorkflowRunnerService.GetActiveVersionOrEmptyAsync(workflow);

                if (workflowVersion == Guid.Empty)
                {
                    throw new InvalidOperationException("No published version for the workflow.");
                }

                // The default is 600000 ms, or ten minutes, and a workflowTimeout value replaces
                // it only if it parses as an int. For example, 30000 gives thirty seconds, 0
                // cancels at once, -1 means no timeout, and other negative values make the
                // constructor throw, which the general catch reports.
                var timeout = 600_000;

                if (queryString.AllKeys.Contains("workflowTimeout") &&
                    int.TryParse(queryString["workflowTimeout"], out var workflowTimeout))
                {
                    timeout = workflowTimeout;
                }

                // The token source is disposed when the method returns, after the workflow has
                // finished or been cancelled.
                using var cancellationTokenSource = new System.Threading.CancellationTokenSource(timeout);

                // The input factory ignores both of its arguments and always returns the
                // dictionary parsed above.
                var res = await appContext.WorkflowRunnerService.RunWorkflowAsyncWithoutAutoClean(username, password, workflowVersion,
                        (t, p) => input,
                        languageCode, cancellationTokenSource.Token)
                    .ConfigureAwait(false);

                // res.TryClearTreasure becomes the clean-up callback, which runs only after
                // ProcessRequestAsync has written the response.
                return new ProcessExecutionResult<ExecutionResponse>(new ExecutionResponse
                {
                    IsSuccess = true,
                    Results = res.Output,
                    OutputType = res.OutputType
                }, res.TryClearTreasure);
            }
            catch (OperationCanceledException tim)
            {
                // A timeout or cancellation reports the exception's own message and carries no
                // clean-up.
                return new ProcessExecutionResult<ExecutionResponse>(new ExecutionResponse
                {
                    IsSuccess = false,
                    Error = tim.Message
                }, null);
            }
            catch (Exception e)
            {
                // Every other failure gets its message from ExceptionMessageHelper, and no results
                // are attached.
                return new ProcessExecutionResult<ExecutionResponse>(new ExecutionResponse
                {
                    IsSuccess = false,
                    Error = ExceptionMessageHelper.GetMessageForRpcResponse(e)
                }, null);
            }
        }

        /// <summary>
        /// On GET, each query key becomes a string value, and a null value becomes an empty string;
        /// keys such as workflowTimeout are passed in too. Any other method reads a JSON dictionary
        /// from the body.
        /// </summary>
        private static TrinketDictionary GetInputTrinketDictionary(string httpMethod, NameValueCollection queryString,
            JsonTrinketSerializer serializer, StreamReader reader)
        {
            if (httpMethod == "GET")
            {
                return new TrinketDictionary(queryString.AllKeys.ToDictionary(k => k,
                    k => (Trinket)StringTrinket.Create(queryString[k] ?? string.Empty)));
            }

            return serializer.Deserialize<TrinketDictionary>(reader);
        }

        private void ParseAuthorizationHeaderOrThrow(NameValueCollection headers, out string username,
            out string password)
        {
            var authorization = headers["Authorization"];

            if (authorization != null && authorization.StartsWith("Basic"))
            {
                // The text after the scheme is trimmed before Base64 decoding.
                var encodedUsernamePassword = authorization.Substring("Basic ".Length).Trim();
                // ISO-8859-1 maps each decoded byte to exactly one character.
                var encoding = System.Text.Encoding.GetEncoding("iso-8859-1");
                var usernamePassword = encoding.GetString(Convert.FromBase64String(encodedUsernamePassword));

                // The split is at the first colon, so "user:pa:ss" gives user "user" and password
                // "pa:ss". A decoded value with no colon makes Substring throw, and ProcessRequest
                // reports that as an error response.
                var seperatorIndex = usernamePassword.IndexOf(':');
                username = usernamePassword.Substring(0, seperatorIndex);
                password = usernamePassword.Substring(seperatorIndex + 1);
                return;
            }

            // Reached when the header is missing or does not start with Basic.
            throw new InvalidOperationException("The authorization header is either empty or isn't Basic.");
        }
    }
}
