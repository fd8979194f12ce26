using System;
using System.Collections.Generic;
using Seagull.Services.PrintScheduler.Contracts;
using System.ServiceModel;
using System.Threading;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// The Results for Get Printers Action.
    /// </summary>
    public class GetPrintersResult : PrintSchedulerResults
    {
        /// <summary>
        /// List of printers installed on the Print Scheduler's machine.
        /// </summary>
        public List<string> Printers { get; set; }
    }

    /// <summary>
    /// <para> Returns a list of printers installed on the Print Scheduler's machine.</para> 
    /// <para> If running the Print Scheduler as a service, then the printers returned are those that can be installed
    /// on the machine by the network administrator for use by the local system account.</para>
    /// </summary>
    public class GetPrintersAction : PrintSchedulerAction<GetPrintersResult>
    {
        /// <summary>
        /// Get Printers Action contructor
        /// </summary>
        public GetPrintersAction() { }

        /// <summary>
        /// Called when [run].
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>GetPrintersResult.</returns>
        protected override GetPrintersResult OnRun(CancellationToken token)
        {
            try
            {
                GetPrintersRequest request = new GetPrintersRequest();
                using (PrintSchedulerServiceClient client = GetPrintSchedulerClient())
                {
                    if (token != CancellationToken.None)
                    {
                        token.ThrowIfCancellationRequested();
                    }
                    GetPrintersResponse response = client.GetPrinters(request);

                    GetPrintersResult result = new GetPrintersResult();
                    // A service-side error returns early with Exception set and Status left at its
                    // default value.
                    if (!string.IsNullOrEmpty(response.ExceptionMessage))
                    {
                        result.Exception = new Exception(response.ExceptionMessage);
                        return result;
                    }

                    // The service's list is assigned directly, not copied.
                    result.Printers = response.Printers;
                    result.Status = ActionStatus.Success;
                    return result;
                }
            }
            catch (OperationCanceledException)
            {
                return new GetPrintersResult() { Status = ActionStatus.Cancelled };
            }
            catch (EndpointNotFoundException eex)
            {
                ServiceConnectionException cex = new ServiceConnectionException("Print Scheduler could not be reached.", eex);
                return new GetPrintersResult()
                {
                    Exception = cex,
                    Status = ActionStatus.Failure,
                    Messages = { new ActionMessage() { Severity = ActionMessage.MessageSeverity.Error, ID = 0, Text = cex.Message, Category = "PrintAction" } }
                };
            }
            catch (Exception ex)
            {
                return new GetPrintersResult()
                {
                    Exception = ex,
                    Status = ActionStatus.Failure,
                    Messages = { new ActionMessage() { Severity = ActionMessage.MessageSeverity.Error, ID = 0, Text = ex.Message, Category = "PrintAction" } }
                };
            }
        }
    }
}
