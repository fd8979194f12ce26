#region Using Statements
using Seagull.Services.PrintScheduler.Contracts;
using System.ServiceModel;
using System.Threading;
#endregion

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// IsolatedTaskManagerCommand Result.
    /// </summary>
    public class IsolatedTaskManagerCommandActionResult : PrintSchedulerResults
    {
        /// <summary>
        /// Seagull.Services.PrintScheduler.IsolatedTaskManagerCommandActionResult Obj Constructor
        /// </summary>
        public IsolatedTaskManagerCommandActionResult()
        {
        }
    }
    /// <summary>
    /// Engine managing commands using ITM and the isolation Id.
    /// </summary>
    public class IsolatedTaskManagerCommandAction : PrintSchedulerAction<IsolatedTaskManagerCommandActionResult>
    {
        /// <summary>
        /// Gets or sets the command timeout property.
        /// </summary>
        /// <value>The command timeout.</value>
        public int Timeout { get; set; }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>The command to run.</value>
        public IsolatedTaskManagerCommand Command { get; set; }

        /// <summary>
        /// Called when [run].
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>IsolatedTaskManagerCommandActionResult.</returns>
        protected override IsolatedTaskManagerCommandActionResult OnRun(CancellationToken token)
        {
            IsolatedTaskManagerCommandActionResult result = new IsolatedTaskManagerCommandActionResult();
            // Cancellation returns an empty result with its default Status, not Cancelled, and
            // nothing is sent.
            if (token.IsCancellationRequested)
            {
                return result;
            }

            IsolatedTaskManagerCommandRequest request = new IsolatedTaskManagerCommandRequest() { IsolationId = IsolationID, Timeout = Timeout, Command = Command };
            IsolatedTaskManagerCommandResponse response = new IsolatedTaskManagerCommandResponse();

            //Create the Print Scheduler client.
            using (PrintSchedulerServiceClient client = GetPrintSchedulerClient())
            {
                // The response is not read; only a thrown exception signals failure, and it
                // propagates because no catch is present.
                client.RunIsolatedEngineCommand(request);
            }

            // Reported as Success whenever the call returns without throwing.
            result.Status = ActionStatus.Success;
            result.Messages.Add(new ActionMessage()
            {
                Severity = ActionMessage.MessageSeverity.Information,
                Category = "Print Scheduler",
                Text = "Success"
            });
            return result;
        }

    }
}
