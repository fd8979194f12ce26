using System;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Seagull.Framework.Interop;
using Seagull.Services.PrintScheduler.Contracts;

// ReSharper disable once CheckNamespace
namespace Seagull.Services.PrintScheduler
{
	/// <summary>
	/// Defines an abstract base class for all Print Scheduler actions.
	/// </summary>
	/// <typeparam name="T"></typeparam>
    public abstract class PrintSchedulerAction<T> where T : PrintSchedulerResults, new()
    {
        #region Members

        // This member will be initialized to start with the real invoking assembly on each call
	    protected static string _callingAssemblyName = string.Empty;

        // This member will be initialized only once
	    protected static string _thisAssemblyName;

        /// <summary>
        /// The most recent background run, or null if Run has not been called.
        /// </summary>
        private Task<T> _tplTask;

        /// <summary>
        /// Set only when Run was called without a caller token; Cancel does nothing without it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        // The name of the server on which the print scheduler service is running
        private string _serverName;

        // The instance of the service that processed this request
        private string _instanceName;

        /// <summary>
        /// Starts at the client's configured default port.
        /// </summary>
        private int _portNumber;

        // Indicates whether the endpoint from the configuration file should be used instead of the server name, port and instance
        protected internal bool _useConfigurationEndpoint = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSchedulerAction&lt;T&gt;"/> class.
        /// </summary>
        public PrintSchedulerAction()
        {
            // Each action gets a new ID, which is sent as the task ID.
            ID = Guid.NewGuid();
            TreatErrorMessagesAsFailure = true;
            // Defaults come from the client's static settings, which may read the configuration
            // file the first time.
            _serverName = PrintSchedulerServiceClient.ServerName;            
            _instanceName = PrintSchedulerServiceClient.ServiceInstanceName;
            _portNumber = PrintSchedulerServiceClient.Port;

            // These names are static and are set once for the process, so the first action built
            // decides the caller for every later action.
            if (String.IsNullOrEmpty(_callingAssemblyName))
            {
                // Walks the stack for the first frame outside this assembly; null means every
                // frame was inside it.
                Assembly callingAssembly = GetRealCallingAssembly();

                if (callingAssembly != null)
                {
                    // If we were called from Print Portal, then use the executable path, not the fully qualified assembly name.
                    // Even if the fully qualified assembly name is available here (which is might not be when PrintPortal executes this file), the print scheduler service may not be in the same session
                    // as the Print Portal and may not have access to resources in the name space of the Print Portal appDomain.  By using the full executable path,
                    // we cause the assembly to be loaded in the Print Scheduler service's app domain.
                    if (callingAssembly.FullName?.ToLowerInvariant()?.Trim()?.Contains("printportal") == true)
                    {
                        _callingAssemblyName = callingAssembly.Location;
                    }
                    else
                    {
                        _callingAssemblyName = callingAssembly.FullName;
                    }
                }
            }
            
            // Set once per process; the executing assembly never changes between calls.
            if (String.IsNullOrEmpty(_thisAssemblyName))            
            {
                // When PrintPortal is calling us, the stack trace above does not return the print portal's assembly so we'll
                // initialize it here.
                _thisAssemblyName = Assembly.GetExecutingAssembly().FullName;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a unique identifier that is used to identify a Print Scheduler task.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets a friendly name for the action.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether error messages should be treated as failures.
        /// </summary>
        public bool TreatErrorMessagesAsFailure { get; set; }

        /// <summary>
        /// Gets or sets the name of the server on which the print scheduler service is running.
        /// </summary>
        public string ServerName
        {
            get
            {
                return _serverName;
            }
            set
            {
                // A blank value falls back to the configured default, but configuration endpoint
                // use is still turned off.
                if (String.IsNullOrWhiteSpace(value))
                {
                    _serverName = PrintSchedulerServiceClient.ServerName;
                }
                else
                {
                    _serverName = value;
                }

                // When the server name is reset, force connection to use a server name so that it knows to ignore
                // the configuration file and use this server name, port and instance info instead.
                _useConfigurationEndpoint = false;
            }
        }

        /// <summary>
        /// Gets or sets the instance of any Print Scheduler Service that is running on the <see cref="ServerName"/>.
        /// </summary>
        public string InstanceName
        {
            get
            {
                return _instanceName;
            }
            set
            {
                // A blank value falls back to the default instance, and setting this still
                // switches the client to server, port and instance addressing.
                if (String.IsNullOrWhiteSpace(value))
                {
                    _instanceName = PrintSchedulerServiceClient.ServiceInstanceName;
                }
                else
                {
                    _instanceName = value;
                }

                // When the instance name is reset, force connection to use a server name so that it knows to ignore
                // the configuration file and use this server name, port and instance info instead.
                _useConfigurationEndpoint = false;
            }
        }

        /// <summary>
        /// Gets or sets the port on which the Print Scheduler service communicates.
        /// </summary>
        public int PortNumber
        {
            get
            {
                return _portNumber;
            }
            set
            {
                // Zero or negative values fall back to the default port, and setting this still
                // stops the configuration endpoint from being used.
                if (value <= 0)
                {
                    _portNumber = PrintSchedulerServiceClient.Port;
                }
                else
                {
                    _portNumber = value;
                }

                // When the port value changes, force connection to use a server name so that it knows to ignore
                // the configuration file and use this server name, port and instance info instead.
                _useConfigurationEndpoint = false;
            }
        }

        /// <summary>
        /// Gets or sets whether the action shoud be executed as the caller or the Print Scheduler service identity.
        /// </summary>
        public bool UseImpersonation { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of retries to perform on an engine failure.  This is analogous to the
        /// value found in the registry RetryCountOnFailure value (but this value is used on a per-task basis instead of within 
        /// the entire print scheduler service (machine-wide).
        /// </summary>
        public int MaximumRetriesOnEngineFailure { get; set; }

        /// <summary>
        /// Gets the result of the threaded execution of an action whose return value 
        /// type is PrintSchedulerResults or a derived class thereof.
        /// </summary>
        public T Result
        {
            get
            {
                try
                {
                    // Returns an empty result when Run has not been called; otherwise this blocks
                    // until the background run ends.
                    return _tplTask == null ? new T() : _tplTask.Result;
                }
                catch (AggregateException ex)
                {
                    // Only a cancelled run is reported as Cancelled; a real fault is reported as
                    // Failure with its cause.
                    var result = _tplTask.IsCanceled
                        ? new T {Status = ActionStatus.Cancelled}
                        : new T {Status = ActionStatus.Failure, Exception = ex.InnerException};
                    return result;
                }
            }
        }

        /// <summary>
        /// Gets or sets a Guid that is used when performing isolated print jobs.  
        /// This is an advanced feature, but you can query for the status of an isolated task in the Print Scheduler service, you will need to 
        /// supply the isolation ID along with the print task ID and it will need to match the isolation ID used when the task was 
        /// first queued.
        /// </summary>
        public Guid IsolationID { get; set; }

	    #endregion

        #region Methods

        /// <summary>
        /// Performs the actual work of the action.
        /// </summary>
        /// <param name="token">Specifies a cancellation token that can be used to request cancellation of the action</param>
        /// <returns>An object whose type is PrintSchedulerResults or a derived class thereof</returns>
        protected abstract T OnRun(CancellationToken token);

        /// <summary>
        /// This method is invoked by a threaded task and will in turn call a derived member's implementation of <see cref="OnRun"/>.
        /// </summary>
        /// <param name="token">Specifies a cancellation token that can be used to request cancellation of the task</param>
        private void RunInTplThread(CancellationToken token)
        {            
            // If the previous task is running and we're being asked to start a new one, then just ignore the request to start a new task.
            if (_tplTask == null || _tplTask.Status == TaskStatus.Canceled || _tplTask.Status == TaskStatus.Faulted || _tplTask.Status == TaskStatus.RanToCompletion)
            {
                // Clears the previous source, so Cancel does nothing when this run uses the
                // caller's token.
                _cancellationTokenSource = null;

                // Only a finished task is replaced, so a call made while a run is still going does
                // nothing and Result returns the earlier run's result.
                var ct = token;

                // If the caller did not pass in a <see cref="CancellationToken"/> then we'll allow the user to 
                // cancel the action and use the <see cref="CancellationTokenSource"/> for synchronization...
                if (token == CancellationToken.None)
                {
                    // Without a caller token an internal source is created, so Cancel can stop a
                    // run started by Run().
                    _cancellationTokenSource = new CancellationTokenSource();
                    // The same token goes to StartNew and OnRun, so a cancel before the task
                    // starts leaves it in the Canceled state.
                    ct = _cancellationTokenSource.Token;
                }

                // Start a task to asynchronously produce the results for the action
                _tplTask = Task.Factory.StartNew(() => OnRun(ct), ct);
            }
        }

        /// <summary>
        /// Runs a Print Scheduler action using its own thread and <see cref="CancellationToken"/> that can be checked for client cancellation requests.
        /// </summary>
        public void Run()
        {
            RunInTplThread(CancellationToken.None);
        }

        /// <summary>
        /// Runs a Print Scheduler action using its own thread using the given <see cref="CancellationToken"/>.
        /// Client action implementations can be notifed of cancellation requests by using a <see cref="CancellationTokenSource"/> 
        /// and checking the <see cref="CancellationToken.IsCancellationRequested"/> property or by using the <see cref="CancellationToken.ThrowIfCancellationRequested"/> method.
        /// </summary>
        /// <param name="token">Specifies a cancellation token that can be used to request cancellation of the task</param>
        public void Run(CancellationToken token)
        {
            RunInTplThread(token);
        }

        /// <summary>
        /// Runs a Print Scheduler action in the user's thread.  This method will block execution in the caller's thread 
        /// until the action has completed.
        /// </summary>
        /// <returns>An object whose type is PrintSchedulerResults or a derived class thereof</returns>
        public T RunSynchronous()
        {
            // Runs on the caller's thread with no token, so Cancel cannot stop it and polling goes
            // on until the task reaches a final state.
            return OnRun(CancellationToken.None);
        }

        /// <summary>
        /// The implementation of this method is synonymous with calling <see cref="Wait(Int32)"/> method where 
        /// 'timeOut' is equal to -1.
        /// </summary>
        /// <returns><b>True</b> when action is complete, <b>False</b> otherwise</returns>
        public bool Wait()
        {
            // A timeout of -1 waits with no limit.
            return Wait(-1);
        }

        /// <summary>
        /// This method is called by the user when waiting for an action to complete.
        /// </summary>
        /// <param name="timeOut">Specifies the number of milliseconds to wait for the associated action to complete before returning</param>
        /// <returns><b>True</b> when action is complete, <b>False</b> otherwise</returns>
        public bool Wait(int timeOut)
        {
            // Returns false when Run was never called, instead of throwing.
            return _tplTask != null && _tplTask.Wait(timeOut);
        }

        /// <summary>
        /// This method is called by the user when waiting for an action to complete.
        /// </summary>
        /// <param name="token">Specifies the cancellation token that will be observed by the thread blocking on calling this method</param>
        public void Wait(CancellationToken token)
        {
            // CancellationToken.None means no cancel is wanted, so the wait has no time limit.
            if (token == CancellationToken.None)
            {                
                Wait();
            }
            else
            {
                // Cancelling this token only stops the wait and does not cancel the action; when
                // no run was started the call does nothing.
                _tplTask?.Wait(token);
            }
        }

        /// <summary>
        /// This method is called by the user to cancel an action that is currently in progress.
        /// </summary>
        public virtual void Cancel()
        {
            // Has no effect when Run was given a caller token or when RunSynchronous is used;
            // those are stopped only through their own token.
            _cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Gets an ActionStatus enumerated value from the given <see cref="PrintSchedulerTaskStatus"/>.
        /// </summary>
        /// <param name="status">The Print Scheduler service's task status to convert</param>
        /// <returns>An <see cref="ActionStatus"/> enumerated value</returns>
        internal protected ActionStatus GetActionStatusFromPrintServiceTaskStatus(PrintSchedulerTaskStatus status)
        {
            // Each service status maps to exactly one action status, and any status added later
            // throws until it is mapped here.
            switch (status)
            {
                case PrintSchedulerTaskStatus.Created:
                    return ActionStatus.Created;
                case PrintSchedulerTaskStatus.Failure:
                    return ActionStatus.Failure;
                case PrintSchedulerTaskStatus.Started:
                    return ActionStatus.Started;
                case PrintSchedulerTaskStatus.Submitted:
                    return ActionStatus.Submitted;
                case PrintSchedulerTaskStatus.Success:
                    return ActionStatus.Success;
                case PrintSchedulerTaskStatus.Timeout:
                    return ActionStatus.Timeout;
                default:
                    throw new NotImplementedException(string.Format("The print scheduler service task status '{0}' has not been implemented.", status.ToString()));
            }
        }

        /// <summary>
        /// Converts an ExportColorDepth enumeration value to its corresponding <see cref="ColorDepth"/> value.
        /// </summary>
        /// <param name="colorDepth">The <see cref="ExportImage.ExportColorDepth"/> value to convert</param>
        /// <returns>A <see cref="ColorDepth"/> enumerated value</returns>
        internal protected static ColorDepth ConvertExportColorDepthToServiceColorDepth(ExportImage.ExportColorDepth colorDepth)
        {
            // Any value without a mapping falls back to 24-bit color instead of throwing.
            switch (colorDepth)
            {
                case ExportImage.ExportColorDepth.ColorDepth16:
                    return ColorDepth.ColorDepth16;
                case ExportImage.ExportColorDepth.ColorDepth24bit:
                    return ColorDepth.ColorDepth24bit;
                case ExportImage.ExportColorDepth.ColorDepth256:
                    return ColorDepth.ColorDepth256;
                case ExportImage.ExportColorDepth.Mono:
                    return ColorDepth.Mono;
                default:
                    return ColorDepth.ColorDepth24bit;
            }
        }

        /// <summary>
        /// Converts a message from the Print Scheduler service into an ActionMessage.
        /// </summary>
        /// <param name="message">The PrintSchedulerTaskMessage to convert</param>
        /// <returns>An ActionMessage</returns>
        internal protected ActionMessage ConvertPrintServiceMessageToActionMessage(PrintSchedulerTaskMessage message)
        {
            var actionMessage = new ActionMessage
            {
                Category = message.Category,
                ID = message.ID,
                Text = message.Text,
                Severity = ConvertPrintServiceMessageSeverityToActionSeverity(message.Severity)
            };

            return actionMessage;
        }

        /// <summary>
        /// Converts a message severity from the Print Scheduler service into an ActionMessage message severity.
        /// </summary>
        /// <param name="severity">The PrintSchedulerService message severity to convert</param>
        /// <returns>An ActionMessage message severity</returns>
        internal protected ActionMessage.MessageSeverity ConvertPrintServiceMessageSeverityToActionSeverity(MessageSeverity severity)
        {
            // A severity without a mapping throws, and PrintAction reports that as a Failure
            // result.
            switch (severity)
            {
                case MessageSeverity.Error:
                    return ActionMessage.MessageSeverity.Error;
                case MessageSeverity.Information:
                    return ActionMessage.MessageSeverity.Information;
                case MessageSeverity.Warning:
                    return ActionMessage.MessageSeverity.Warning;
                default:
                    throw new NotImplementedException(string.Format("The print scheduler service message severity '{0}' has not been implemented.", severity.ToString()));
            }
        }

        /// <summary>
        /// Gets a newly constructed, derived PrintSchedulerServiceClient.
        /// </summary>
        /// <returns>A PrintSchedulerSchedulerClient derived class</returns>
        internal PrintSchedulerServiceClient GetPrintSchedulerClient()
        {
	        // Identification lets the service check the caller's identity, while Impersonation
	        // lets it act as the caller.
	        var impersonationLevel = UseImpersonation
                ? TokenImpersonationLevel.Impersonation 
                : TokenImpersonationLevel.Identification;

			// Use configuration endpoint only if a server name hasn't been set...
			if (_useConfigurationEndpoint)
			{                
				// Blank arguments make CreateClient use the configured endpoint, or the default
				// address when none is configured.
				return PrintSchedulerServiceClient.CreateClient("", 0, "", impersonationLevel);
	        }

	        // Blank or zero values here were already replaced with defaults by the property
	        // setters.
	        return PrintSchedulerServiceClient.CreateClient(ServerName, PortNumber, InstanceName, impersonationLevel);
        }

        /// <summary>
        /// Returns the real calling assembly.
        /// </summary>
        /// <returns>An <see cref="Assembly"/> instance</returns>
        Assembly GetRealCallingAssembly()
        {
            // Frames from this assembly are skipped, so the first frame outside it gives the
            // caller.
            Assembly caller = Assembly.GetExecutingAssembly();

            // Passing false skips file and line information, which is not needed to find the
            // declaring assembly.
            var stackTrace = new StackTrace(false);
            StackFrame[] frames = stackTrace.GetFrames();

            foreach (StackFrame frame in frames)
            {
                MethodBase method = frame.GetMethod();
                if (method != null && method.DeclaringType != null && method.DeclaringType.Assembly != caller)
                {
                    return method.DeclaringType.Assembly;
                }
            }

            return null;

        }

        /// <summary>
        /// Only callers whose name contains "btconnector" or "printportal" get CallerInfo; the
        /// check ignores case.
        /// </summary>
        internal static void SetCallerInfoForTask(PrintSchedulerTask printSchedulerTask)
        {
            if (!String.IsNullOrEmpty(_callingAssemblyName))
            {
                // Dealing with BTConnector or Print Portal
                string lower = _callingAssemblyName.ToLowerInvariant();

                if (lower.Contains("btconnector") || lower.Contains("printportal"))                                 
                {
                    printSchedulerTask.CallerInfo = InteropUtility.EncryptCallerInfo(new[] { _callingAssemblyName, _thisAssemblyName });
                }
            }
        }

        #endregion
    }
}
