/*
 * Handles POST requests for portal-authenticated handlers. It runs the same two checks as the GET
 * variant and also hands the request body stream to Respond. It changes the crash message as well:
 * when an exception carries a workflow assertion failure, the client sees that failure's display
 * text instead of the generic message with a log key.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API
{
    public abstract class AsyncPortalAuthenticatedPostHandler<TResult> : AsyncAuthenticatedPostHandler<TResult>
    {
        protected AsyncPortalAuthenticatedPostHandler(SharedAccessLevel requiredAccessLevel) : base(requiredAccessLevel)
        {
        }

        public override async Task<FlowServerResponse<TResult>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            // Validates the common secret
            ServerSitting serverSitting = null;
            var failure = CheckCommonSecret(context)
                ?? CheckSittingAndAccessLevel(context, out serverSitting);
            
            if (failure == null)
            {
                return await Respond(context.GetAppContext(), serverSitting, context.Request.QueryString, 
                        context.Request.InputStream, context.Response, timeMeasurement).ConfigureAwait(false);
            }
            else
            {
                return new FlowServerResponse<TResult>(failure);
            }
        }

        protected override string GetUserMessage(Exception ex, string logKey)
        {
            var wff = ExtractWorkflowFailure(ex);

            // An assertion failure returns its display text alone, without the log key that the
            // base message appends.
            if (wff is WorkflowAssertionFailure assertionFailure)
            {
                return assertionFailure.DisplayText;
            }

            return base.GetUserMessage(ex, logKey);
        }
        
        private static WorkflowFailure ExtractWorkflowFailure(Exception exception)
        {
            // Only the exception itself and its direct InnerException are examined. A
            // MachineWorkflowFailureException nested two levels deep yields null and falls back to
            // the base message.
            if (exception is MachineWorkflowFailureException mwfe)
            {
                return mwfe.Failure;
            }

            if (exception.InnerException is MachineWorkflowFailureException innerMwfe)
            {
                return innerMwfe.Failure;
            }

            return null;
        }
    }
}
