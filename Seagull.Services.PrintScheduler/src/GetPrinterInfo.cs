using Seagull.Services.PrintScheduler.Contracts;
using System;
using System.ServiceModel;
using System.Threading;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Get The information about a printer.
    /// </summary>
    public class GetPrinterInfoResult : PrintSchedulerResults
    {
        /// <summary>
        /// Getthe name of printer on the server. 
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Get port for the  printer on the server. 
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// Get the location for a network printer.
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// Get the comment fro the printer.
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// Get the model for the printer.
        /// </summary>
        public string Model { get; set; }
    }

    /// <summary>
    /// Get The information about a particular printer on the Print Scheduler's machine.
    /// </summary>
    public class GetPrinterInfoAction : PrintSchedulerAction<GetPrinterInfoResult>
    {
        /// <summary>
        /// Get Printer Information Action
        /// </summary>
        public GetPrinterInfoAction() { }

        /// <summary>
        /// Get Printer Information Action
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        public GetPrinterInfoAction(string printerName){
            PrinterName = printerName;
        }
        /// <summary>
        /// Gets or sets the name of the printer.
        /// </summary>
        /// <value>The name of the printer.</value>
        public string PrinterName { get; set; }

        /// <summary>
        /// Called when [run].
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>GetPrinterInfoResult.</returns>
        protected override GetPrinterInfoResult OnRun(CancellationToken token)
        {
            try
            {
                GetPrinterInfoRequest request = new GetPrinterInfoRequest();
                using (PrintSchedulerServiceClient client = GetPrintSchedulerClient())
                {
                    // Checked before the call is made, so a cancelled action never contacts the
                    // service.
                    if (token != CancellationToken.None)
                    {
                        token.ThrowIfCancellationRequested();
                    }
                    request.PrinterName = PrinterName;

                    GetPrinterInfoResponse response = client.GetPrinterInfo(request);

                    GetPrinterInfoResult result = new GetPrinterInfoResult();
                    // A service-side error returns early with only Exception set; Status is left
                    // at its default, not set to Failure.
                    if (!string.IsNullOrEmpty(response.ExceptionMessage))
                    {
                        result.Exception = new Exception(response.ExceptionMessage);
                        return result;
                    }

                    // Reached only when no error message came back; a null PrinterInfo here would
                    // throw and end in the Failure catch below.
                    result.Model = response.PrinterInfo.Model;
                    result.Name = response.PrinterInfo.Name;
                    result.Port = response.PrinterInfo.Port;
                    result.Location = response.PrinterInfo.Location;
                    result.Comment = response.PrinterInfo.Comment;

                    result.Status = ActionStatus.Success;
                    return result;
                }
            }
            catch (OperationCanceledException)
            {
                return new GetPrinterInfoResult() { Status = ActionStatus.Cancelled };
            }
            catch (EndpointNotFoundException eex)
            {
                ServiceConnectionException cex = new ServiceConnectionException("Print Scheduler could not be reached.", eex);
                return new GetPrinterInfoResult()
                {
                    Exception = cex,
                    Status = ActionStatus.Failure,
                    Messages = { new ActionMessage() { Severity = ActionMessage.MessageSeverity.Error, ID = 0, Text = cex.Message, Category = "PrintAction" } }
                };
            }
            catch (Exception ex)
            {
                return new GetPrinterInfoResult()
                {
                    Exception = ex,
                    Status = ActionStatus.Failure,
                    Messages = { new ActionMessage() { Severity = ActionMessage.MessageSeverity.Error, ID = 0, Text = ex.Message, Category = "PrintAction" } }
                };
            }
        }
    }
}
