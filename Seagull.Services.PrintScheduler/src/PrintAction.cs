using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Seagull.Services.PrintScheduler.Contracts;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Encapsulates an action that will cause BarTender to print a label format document
    /// </summary>
    public class PrintAction : PrintSchedulerAction<PrintActionResult>
    {
	    #region Members
    	
	    // The response from the print service
	    PrintTaskResponse _response;

        /// <summary>
        /// Holds a private copy of the document settings, which the setter always creates from the
        /// caller's value.
        /// </summary>
        Document _document;

        // The length of time we should wait until we consider a print scheduler task to be timed out
        int _timeOut;

        // The document to print
        string _documentName = String.Empty;

	    // An optional job name to assign to the print job.
	    string _jobName = String.Empty;

        /// <summary>
        /// Default delay between status polls, which the PollingSleepTime setter keeps at 50 ms or
        /// more.
        /// </summary>
        TimeSpan _pollingSleepTime = TimeSpan.FromMilliseconds(500);

	    #endregion
    	
	    #region Constructors

	    /// <summary>
	    /// Initializes a new instance of <see cref="PrintAction"/> using a label format document
	    /// found at the specified path.
	    /// </summary>
	    /// <param name="documentName">The full document path of the label format</param>
	    public PrintAction(string documentName) 
	    {
		    // This goes through the property setter, so a null or whitespace name throws
		    // ArgumentException before any other state is set.
		    DocumentName = documentName; 
            // Starts with an empty Document so OnRun can always call GetLabelFormatProperties
            // without a null check.
            Document = new Document();
        }

	    #endregion
    	
	    #region Properties

        /// <summary>
        /// Get or set a valid path to a BarTender supported file.
        /// </summary>
        public string DocumentName
        {
            get
            {
                return _documentName;
            }
            set
            {
                // A null, empty or whitespace name is rejected here rather than being sent to the
                // service and failing later.
                if (String.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("Document name must be a valid BarTender document name.");
                }

                _documentName = value;
            }
        }

        /// <summary>
        /// A password needed to unlock the document that is to be printed.
        /// </summary>                
	    public string DocumentPassword 
	    {
		    get; set;
	    }

	    /// <summary>
	    /// An optional name to assign to the print job.
	    /// </summary>
	    public string JobName 
	    {
		    get
		    {
			    return _jobName;
		    }
		    set
		    {
			    // Null is stored as an empty string, so the job name sent in the task is never
			    // null.
			    if (value == null)
			    {
				    _jobName = String.Empty;
			    }
			    else
			    {
				    _jobName = value;
			    }
		    }
	    }

        public Document Document
        {
            get
            {
                return _document;
            }
            set 
	        {
                // A null value resets to a new empty Document, and any other value is copied
                // through the Document constructor, so later changes to the caller's object do not
                // reach this action.
                if (value == null)
                {
                    _document = new Document();
                }
                else
                {
                    _document = new Document(value);
                }
            }
        }

        /// <summary>
        /// Indicates whether the document should be saved after the print operation.
        /// </summary>
        public bool SaveAfterPrint { get; set; }

        /// <summary>
        /// The possible options for saving a document after print.
        /// </summary>
        public enum SaveWhenPrintOption { Always, IfSerialized, IfModified }

        /// <summary>
        /// Indicates when the document should be saved after the print operation.
        /// </summary>
        public SaveWhenPrintOption SaveAfterPrintOptions { get; set; }

        /// <summary>
        /// The possible options to determine what changes in a document will be saved after print.
        /// </summary>
        public enum SaveChangesPrintOption { All, DataSourceValues };

        /// <summary>
        /// Indicates what changes in a document will be saved after print.
        /// </summary>
        public SaveChangesPrintOption SaveChangesPrintOptions { get; set; }

        /// <summary>
        /// Indicates whether the document should be closed after the print operation.
        /// </summary>
        public bool CloseDocumentAfterPrint { get; set; }

        /// <summary>
        /// The polling sleep time in milliseconds that will define a thread sleep.  The thread sleep is necessary so as not to 
        /// overload the task manager thread.  You may specify any value int or TimeSpan 
        /// with the limitation that the value can not be less than 50 milliseconds.
        /// </summary>
        public TimeSpan PollingSleepTime
        {
            get
            {
                return _pollingSleepTime;
            }
            set
            {
                // Values below 50 ms are clamped up instead of rejected, so 10 ms becomes 50 ms
                // and a negative TimeSpan also becomes 50 ms.
                if (value.TotalMilliseconds < 50)
                {
                    _pollingSleepTime = TimeSpan.FromMilliseconds(50);
                }
                else
                {
                    _pollingSleepTime = value;
                }
            }
        }


        /// <summary>
        /// Gets the time-out value that is passed to the print task.
        /// </summary>
        public int Timeout
        {
            // Nothing in this class assigns _timeOut, so the task is sent with 0 unless a derived
            // type sets it.
            get
            {
                return _timeOut;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to run as an interactive session task.  This is generally
        /// used in situations where you are executing this program as a SYSTEM account.  Setting this to true will launch the print task under the
        /// current account, which will make the printer visible for printing.
        /// </summary>
        public bool IsInteractiveTask { get; set; }

        /// <summary>
        /// Gets or sets the user name (of the form YOURDOMAIN\YOURUSERACCOUNT) that 
        /// should be used when IsInteractiveTask is set to true.  
        /// This can be useful when trying to start a task under the SYSTEM account.  
        /// Normally, interactive tasks execute under the current account.  Setting a value for InteractiveUserName
        /// allows you to specify (manually) that particular account.  The account specified here must have Administrative privileges on the current machine.
        /// </summary>
        public string InteractiveUserName { get; set; }

	    #endregion

	    #region Methods

        /// <summary>
        /// This method is invoked by the framework to begin the actual work as defined by the print action.
        /// </summary>
        /// <returns>An object containing the results of the action</returns>
        protected override PrintActionResult OnRun(CancellationToken token)
        {
            try
            {
                // Create the print scheduler task
                var printTask = new PrintSchedulerPrintTask
                {
                    Name = Name,
                    Document = DocumentName,
                    DocumentPassword = DocumentPassword,
                    CloseDocumentAfterPrint = CloseDocumentAfterPrint,
                    DocumentProperties = Document.GetLabelFormatProperties(),
                    SaveAfterPrint = SaveAfterPrint,
                    SaveAfterPrintOptions = (Contracts.SaveWhenPrintOption)SaveAfterPrintOptions,
                    SaveChangesPrintOptions = (Contracts.SaveChangesPrintOption)SaveChangesPrintOptions,
					ID = ID,
                    TreatErrorMessagesAsFailure = TreatErrorMessagesAsFailure,
                    Timeout = Timeout,
                    JobName = JobName,
					IsInteractiveTask = IsInteractiveTask,
					InteractiveUserName = InteractiveUserName,
                    MaximumRetriesOnEngineFailure = MaximumRetriesOnEngineFailure
                };

	            // Adds encrypted caller details only when the calling assembly name mentions
	            // BTConnector or Print Portal; otherwise CallerInfo is left unset.
	            SetCallerInfoForTask(printTask);

                // Create the request that will wrap the print scheduler task
                var request = new PrintTaskRequest { Task = printTask };

                // Get a proxy into the print scheduler WCF service
                using (var client = GetPrintSchedulerClient())
                {

                    // If CancellationToken.None was passed in, then we want users to be able to cancel execution via the Cancel method.
                    // Therefore, the WCF client queueing the print scheduler task won't get Task or Task.Result  return until it is done queueing.  This is not
                    // what we want since we query the print scheduler service for the task status.
			        if (token != CancellationToken.None)
			        {
				        // A caller token that is already cancelled stops the action here, before a
				        // task is queued on the service.
				        token.ThrowIfCancellationRequested();
			        }

                    // Queues the task on the service, which returns an ID to poll; an empty Guid
                    // means the task was not queued.
                    PrintTaskResponse response = client.Print(request);

                    // If the print task was queued to the print scheduler service...
                    if (response.ID != Guid.Empty)
                    {
                        // Polling starts from Submitted so the loop without a token makes at least
                        // one status query.
                        PrintSchedulerTaskStatus status = PrintSchedulerTaskStatus.Submitted;

                        try
                        {
                            // Continuously poll the print scheduler service for a request completion or cancellation request
                            if (token != CancellationToken.None)
                            {
                                // Waiting on the token's handle, not sleeping, lets a cancel end
                                // the wait at once instead of after a full polling interval.
                                WaitHandle[] waitHandles = {token.WaitHandle};

                                // This stays false when the wait ended because the token was
                                // signalled, not because the task reached a final state.
                                bool retVal = false;
                                // Each timeout of the wait means one poll interval has passed with
                                // no cancel, so the status is queried again.
                                while (WaitHandle.WaitAny(waitHandles, _pollingSleepTime) == WaitHandle.WaitTimeout)
                                {
                                    // Get the status from the print scheduler service...
                                    status = client.GetTaskStatus(response.ID, IsolationID);

                                    // Complete, Failed and Timeout are the only states that end
                                    // polling; every other status keeps the loop going.
                                    if (status == PrintSchedulerTaskStatus.Success || status == PrintSchedulerTaskStatus.Failure
                                        || status == PrintSchedulerTaskStatus.Timeout)
                                    {
                                        // The task has completed
                                        retVal = true;
                                        break;
                                    }
                                }

                                // The loop ended on the token, so this throws
                                // OperationCanceledException, which the outer catch turns into a
                                // Cancelled result.
                                if (!retVal)
                                {
                                    // The finally block still removes the task on the service
                                    // before the cancel propagates.
                                    token.ThrowIfCancellationRequested();
                                }
                            }
                            else
                            {
                                // Without a token this loop has no cancel path and runs until the
                                // service reports a final state.
                                while (status != PrintSchedulerTaskStatus.Success && status != PrintSchedulerTaskStatus.Failure
                                        && status != PrintSchedulerTaskStatus.Timeout)
                                {
                                    // We don't want to overload the print scheduler service at a polling rate that is faster than the time it takes
                                    // to print a label.  A print job of 110 labels can generally be queried for printing status no faster than 380 milliseconds.
                                    Thread.Sleep(_pollingSleepTime);

                                    // Get the status from the print scheduler service...
                                    status = client.GetTaskStatus(response.ID, IsolationID);
                                }
                            }

                            // Get a concrete object from the print scheduler task...
                            _response = client.GetPrintTask(response.ID, IsolationID);

                            // Transfer the print scheduler results to the action result...
                            var result = new PrintActionResult();

                            // Any status that has no mapping throws NotImplementedException here,
                            // and the outer catch turns that into a Failure result.
                            result.Status = GetActionStatusFromPrintServiceTaskStatus(_response.PrintTask.PrintStatus);

                            // Service messages are copied in order, and each severity must map or
                            // the whole result becomes a Failure.
                            foreach (PrintSchedulerTaskMessage message in _response.PrintTask.Response)
                            {
                                result.Messages.Add(ConvertPrintServiceMessageToActionMessage(message));
                            }

                            // A service-side error is attached as an ActionException carrying the
                            // engine error code, but the status still comes from the task's
                            // PrintStatus.
                            if (!String.IsNullOrEmpty(_response.ExceptionMessage))
                            {
                                var exception = new ActionException(_response.ExceptionMessage);
                                exception.ErrorCode = (ActionException.PrintEngineExceptionErrorCode)_response.PrintEngineExceptionErrorCode;

                                result.Exception = exception;
                            }

                            return result;
                        }
                        finally
                        {
                            // Always removes the queued task from the service, whether the task
                            // finished, the action was cancelled or a call failed, so finished
                            // tasks do not build up there.
                            client.RemoveTask(response.ID, IsolationID); // CR/542851
                        }
                    }
                    else
                    {
                        // When the task was not queued there is nothing to remove, and the
                        // service's exception text becomes a single error message.
                        return new PrintActionResult
                        {
                            Status = ActionStatus.Failure,
                            Messages = {
                                new ActionMessage
                                {
                                    Severity = ActionMessage.MessageSeverity.Error,
                                    Category = "Print Scheduler",
                                    Text = response.ExceptionMessage
                                }
                            }
                        };
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancel from either token check ends here with only a Cancelled status, with no
                // messages and no exception.
                return new PrintActionResult
                {
                    Status = ActionStatus.Cancelled
                };
            }
            catch (EndpointNotFoundException ex)
            {
                // An unreachable service is wrapped in a connection-specific exception, and the
                // original is kept as the inner exception.
                ServiceConnectionException exception = new ServiceConnectionException("Print Scheduler could not be reached.", ex);

                return new PrintActionResult
                {
                    Exception = exception,
                    Status = ActionStatus.Failure,
                    Messages =
                    {
                        new ActionMessage
                        {
                            Severity = ActionMessage.MessageSeverity.Error,
                            ID = 0,
                            Text = exception.Message,
                            Category = "PrintAction"
                        }
                    }
                };
            }
            catch (Exception ex)
            {
                // Any other failure, including a failed RemoveTask call, is returned as a Failure
                // result instead of being thrown to the caller.
                return new PrintActionResult
                {
                    Exception = ex,
                    Status = ActionStatus.Failure,
                    Messages =
                    {
                        new ActionMessage
                        {
                            Severity = ActionMessage.MessageSeverity.Error,
                            ID = 0,
                            Text = ex.Message,
                            Category = "PrintAction"
                        }
                    }
                };
            }
        }

	    #endregion
    }
}
