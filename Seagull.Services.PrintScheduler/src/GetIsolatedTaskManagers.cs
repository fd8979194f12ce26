#region Using Statements
using System.Collections.Generic;
using Seagull.Services.PrintScheduler.Contracts;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
#endregion

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Get Isolated Task Managers action Result.
    /// </summary>
    public class GetIsolatedTaskManagersActionResult : PrintSchedulerResults
    {
        
        /// <summary>
        ///  Constructor for GetIsolatedTaskManagersActionResult
        /// </summary>
        public GetIsolatedTaskManagersActionResult()
        {
            // Created here so callers can add to or enumerate it without a null check.
            IsolatedTaskManagerInfo = new List<IsolatedTaskManagerInformation>();
        }

        /// <summary>
        /// Gets or sets the list of isolated task managers and engines (if any).
        /// </summary>
        /// <value>The isolated task managers information.</value>
        public List<IsolatedTaskManagerInformation> IsolatedTaskManagerInfo { get; set; }
    }
    /// <summary>
    /// Return the status and information about isolated task managers and engines
    /// </summary>
    public class GetIsolatedTaskManagersAction : PrintSchedulerAction<GetIsolatedTaskManagersActionResult>
    {
        /// <summary>
        /// Called when [run].
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>GetIsolatedTaskManagersActionResult.</returns>
        protected override GetIsolatedTaskManagersActionResult OnRun(CancellationToken token)
        {
            GetIsolatedTaskManagersActionResult result = new GetIsolatedTaskManagersActionResult();
            IsolatedTaskManagerInformationRequest request = new IsolatedTaskManagerInformationRequest();

            //Create the Print Scheduler client.
            using (PrintSchedulerServiceClient client = GetPrintSchedulerClient())
            {
                // No try/catch here: a connection or service fault propagates out of OnRun and is
                // not turned into a failure result, and the token is never checked.
                IsolatedTaskManagerInformationResponse response = client.GetIsolatedTaskManagerInformation(request);

                foreach (var taskManagerInfo in response.TaskManagers)
                {
                    List<IsolatedTaskEngine> enginesInfo = new List<IsolatedTaskEngine>();
                    foreach (var ipsEngine in taskManagerInfo.EnginesInfo)
                    {
                        // Each service engine record is copied into a client-side
                        // IsolatedTaskEngine, so callers never hold the service's own contract
                        // objects.
                        enginesInfo.Add(new IsolatedTaskEngine() { IsAlive = ipsEngine.IsAlive, IsPrinting = ipsEngine.IsPrinting, IsResponding = ipsEngine.IsResponding, ProcessId = ipsEngine.ProcessId });
                    }
                    result.IsolatedTaskManagerInfo.Add(new IsolatedTaskManagerInformation() { IsolationId = taskManagerInfo.IsolationId, EnginesInfo = enginesInfo });
                }
            }
            // Success is set unconditionally; an empty manager list still reports Success.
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
