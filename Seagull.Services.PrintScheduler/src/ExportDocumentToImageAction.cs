/*
 * Exports a BarTender document to an image through the Print Scheduler service. OnRun builds an
 * export task from the document, image and task settings, submits it, and polls its status until
 * the service reports Failure, Timeout or Success or the token is cancelled. It then fetches the
 * finished task and turns its status, messages and exception text into an
 * ExportDocumentToImageResult. Once the service has returned a task ID, the task is removed again
 * in a finally block. Errors inside OnRun come back as a result with Cancelled or Failure status
 * instead of being thrown.
 */
using System;
using System.Threading;
using Seagull.Services.PrintScheduler.Contracts;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Allows execution of a task to export the given document to image.
    /// </summary>
    public class ExportDocumentToImageAction : PrintSchedulerAction<ExportDocumentToImageResult>
    {
        /// <summary>
        /// Interval that both polling loops in OnRun wait between GetTaskStatus calls; the
        /// PollingSleepTime setter keeps it at 50 ms or more.
        /// </summary>
        private TimeSpan _pollingSleepTime = TimeSpan.FromMilliseconds(500);
        private string _documentFileName;
        /// <summary>
        /// Set only through the Document property, so it is never null. Its dictionaries are fresh
        /// copies made by the Document copy constructor, so entries the caller adds to its own
        /// dictionaries later do not reach this task.
        /// </summary>
        private Document _document;

        /// <summary>
        /// public ctor
        /// </summary>
        /// <param name="documentFileName"> Specifies the BarTender document that will be used to print.</param>
        /// <param name="imageFileName">Specifies the name and file type of the exported image.</param>
        public ExportDocumentToImageAction(string documentFileName, string imageFileName)
        {
            // Assigning through the property setters means a blank documentFileName already throws
            // ArgumentException here. OverwriteOption starts as Overwrite.
            this.DocumentFileName = documentFileName;
            this.Document = new Document();
            this.Image = new ExportImage(imageFileName);
            this.OverwriteOption = OverwriteOptions.Overwrite;
        }

        /// <summary>
        /// Specifies the BarTender document that will be used to print.
        /// </summary>
        public string DocumentFileName
        {
            get { return this._documentFileName; }
            set
            {
                // Null, empty and whitespace-only names such as "  " are rejected. Any other value
                // is stored exactly as given, without trimming.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("The Document file name must be a valid BarTender document name.");
                }
                this._documentFileName = value;
            }
        }

        /// <summary>
        /// Specifies the password for the BarTender document that is set in the BarTender Document File Name property.
        /// </summary>
        public String DocumentPassword { get; set; }

        /// <summary>
        /// Information about the export image.
        /// </summary>
        public ExportImage Image { get; private set; }

        /// <summary>
        /// Overwrite options
        /// </summary>
        public OverwriteOptions OverwriteOption { get; set; }


        /// <summary>
        /// Specifies whether to close format  managed by the task after completion.
        /// </summary>
        public bool CloseDocumentAfterCompletion { get; set; }

        /// <summary>
        /// Specifies the document object containing print options for the task.
        /// </summary>
        public Document Document
        {
            get { return _document; }
            set
            {
                // A null value is replaced by an empty Document, so OnRun can call
                // GetLabelFormatProperties without a null check. A non-null value goes through the
                // copy constructor.
                _document = (null == value) ? new Document() : new Document(value);
            }
        }

        /// <summary>
        /// Specifies the sleep time between each polling call to GetTaskStatus.
        /// Cannot be less than 50 milliseconds.
        /// </summary>
        public TimeSpan PollingSleepTime
        {
            get
            {
                return _pollingSleepTime;
            }

            set
            {
                // Values under 50 ms, including negative ones, are raised to 50 ms. For example,
                // 10 ms stores 50 ms, while 200 ms is stored unchanged.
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
        /// Specifies whether a task should only run when a correctly authenticated Windows user is logged onto the machine.
        /// </summary>
        public bool IsInteractiveTask { get; set; }

        /// <summary>
        /// Is set to specific Windows user in a format such has domain\user, if IsInteractiveTask is true.
        /// </summary>
        public string InteractiveUserName { get; set; }


        /// <summary>
        /// Submits the task, waits for it to finish and builds the result. A token equal to
        /// CancellationToken.None selects the plain sleep-and-poll loop. Any other token selects
        /// the loop that also wakes up on cancellation.
        /// </summary>
        protected override ExportDocumentToImageResult OnRun(CancellationToken token)
        {
            try
            {
                // ImageType and OverwriteOptions are cast to the contract enums by their
                // underlying numeric value, not by name.
                PrintSchedulerExportFormatToImageTask labelFormatTask = new PrintSchedulerExportFormatToImageTask
                {
                    CloseFormatAfterCompletion = CloseDocumentAfterCompletion,
                    ColorDepth = ConvertExportColorDepthToServiceColorDepth(Image.ColorDepth),
                    DocumentProperties = Document.GetLabelFormatProperties(),
                    FileName = Image.FileName,
                    ImageType = (Contracts.ImageType)Image.ImageType,
                    LabelFormatFileName = DocumentFileName,
                    DocumentPassword = DocumentPassword,
                    OverwriteOptions = (Contracts.OverwriteOptions)OverwriteOption,
                    Resolution = Image.ImageResolution.ConvertToResolutionProperties(),
                    ID = ID,
                    Name = Name,
                    TreatErrorMessagesAsFailure = TreatErrorMessagesAsFailure,
                    InteractiveUserName = InteractiveUserName,
                    IsInteractiveTask = IsInteractiveTask,
                    MaximumRetriesOnEngineFailure = MaximumRetriesOnEngineFailure,
                    IsolationID = IsolationID
                };

                // Install any callback for the task
                SetCallerInfoForTask(labelFormatTask);

                // Submit the task to run
                ExportFormatToImageRequest taskRequest = new ExportFormatToImageRequest { ExportFormatToImageTask = labelFormatTask };
                // The client is disposed when this block ends, which is after RemoveTask in the
                // inner finally has run.
                using (PrintSchedulerServiceClient printSchedulerServiceClient = GetPrintSchedulerClient())
                {
                    if (token != CancellationToken.None)
                    {
                        // A token that is already cancelled stops the task from being submitted at
                        // all. The OperationCanceledException is caught below and turned into a
                        // Cancelled result.
                        token.ThrowIfCancellationRequested();
                    }
                    var taskResponse = printSchedulerServiceClient.ExportFormatToImage(taskRequest);

                    // An empty ID means the service did not accept the task. In that case nothing
                    // is polled or removed, and the service's ExceptionMessage is returned as an
                    // Error message in a Failure result.
                    if (taskResponse.ID != Guid.Empty)
                    {
                        PrintSchedulerTaskStatus taskStatus = PrintSchedulerTaskStatus.Submitted;
                        try
                        {
                            // Poll the current task status waiting for the task to finish running...
                            if (token != CancellationToken.None)
                            {
                                bool called = false;
                                WaitHandle[] checkStatusHandles = new WaitHandle[] { token.WaitHandle };
                                // The token's wait handle also serves as the sleep between polls.
                                // WaitAny returns WaitTimeout after each PollingSleepTime
                                // interval, which leads to another status query. It returns index
                                // 0 as soon as the token is cancelled, which ends the loop.
                                while (WaitHandle.WaitAny(checkStatusHandles, _pollingSleepTime) == WaitHandle.WaitTimeout)
                                {
                                    taskStatus = printSchedulerServiceClient.GetTaskStatus(taskResponse.ID, IsolationID);
                                    if ((taskStatus == PrintSchedulerTaskStatus.Failure) || (taskStatus == PrintSchedulerTaskStatus.Timeout)
                                        || (taskStatus == PrintSchedulerTaskStatus.Success))
                                    {
                                        called = true;
                                        break;
                                    }
                                }

                                // called stays false only when the loop ended because the token
                                // was signalled, so the throw here reports cancellation. The
                                // finally still removes the task.
                                if (!called)
                                {
                                    token.ThrowIfCancellationRequested();
                                }
                            }
                            else
                            {
                                // Crude form of polling for CancelAsync
                                taskStatus =
                                printSchedulerServiceClient.GetTaskStatus(taskResponse.ID, IsolationID);
                                // The first status query runs right away. Submitted and any other
                                // status that is not Failure, Timeout or Success keeps this loop
                                // going, and nothing else can end it.
                                while ((taskStatus != PrintSchedulerTaskStatus.Failure)
                                       && (taskStatus != PrintSchedulerTaskStatus.Timeout)
                                       && (taskStatus != PrintSchedulerTaskStatus.Success))
                                {
                                    Thread.Sleep(_pollingSleepTime);
                                    taskStatus =
                                        printSchedulerServiceClient.GetTaskStatus(taskResponse.ID, IsolationID);
                                }
                            } // Process the response
                            // taskResponse is replaced by the full task record. From here on, the
                            // finally's RemoveTask uses this response's ID.
                            taskResponse = printSchedulerServiceClient.GetExportedFormatImage(taskResponse.ID, IsolationID);

                            var labelFormatExportToImageResult = new ExportDocumentToImageResult();

                            // The service's PrintStatus is mapped to an ActionStatus, and each
                            // service message is converted to an ActionMessage in the order it was
                            // returned.
                            labelFormatExportToImageResult.Status = GetActionStatusFromPrintServiceTaskStatus(taskResponse.ExportFormatToImageTask.PrintStatus);
                            foreach (PrintSchedulerTaskMessage jobMessage in taskResponse.ExportFormatToImageTask.Response)
                            {
                                labelFormatExportToImageResult.Messages.Add(ConvertPrintServiceMessageToActionMessage(jobMessage));
                            }

                            if (!string.IsNullOrEmpty(taskResponse.ExceptionMessage))
                            {
                                ActionException exception =
                                    new ActionException(taskResponse.ExceptionMessage);
                                // Exception text from the service is attached to the result
                                // instead of being thrown. The error code is cast by number, so a
                                // service code of 100 becomes ServiceNotReachable and 999 becomes
                                // Unknown.
                                exception.ErrorCode = (ActionException.PrintEngineExceptionErrorCode)taskResponse.PrintEngineExceptionErrorCode;
                                labelFormatExportToImageResult.Exception =
                                    exception;
                            }
                            return labelFormatExportToImageResult;

                        }
                        finally
                        {
                            // Cleanup                        
                            printSchedulerServiceClient.RemoveTask(taskResponse.ID, IsolationID, true);
                        }
                    }
                    else
                    {
                        // Failure result for a submission the service refused. Its only message
                        // carries the service's ExceptionMessage as its text.
                        return new ExportDocumentToImageResult { Status = ActionStatus.Failure,
                            Messages = {
                            new ActionMessage
                            {
                                Severity = ActionMessage.MessageSeverity.Error,
                                Category = "Print Scheduler",
                                Text = taskResponse.ExceptionMessage,
                            }
                            
                        }};
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Handles cancellation from either ThrowIfCancellationRequested call. Only Status
                // is set, with no exception and no message.
                return new ExportDocumentToImageResult
                {
                    Status = ActionStatus.Cancelled,
                };
            }
            catch (System.ServiceModel.EndpointNotFoundException ex)
            {
                // Translate EndpointNotFoundException to custom exception
                ServiceConnectionException ex2 = new ServiceConnectionException("Print Scheduler could not be reached.", ex);
                // The endpoint error is wrapped in a ServiceConnectionException that keeps the
                // original as its inner exception. The same text is also added as an Error message
                // with ID 0.
                return new ExportDocumentToImageResult{Exception=ex2,Status=ActionStatus.Failure,
                    Messages = {
                    new ActionMessage
                    {
                        Severity = ActionMessage.MessageSeverity.Error,
                        ID=0,
                        Text = ex2.Message,
                        Category = "PrintAction"
                    }
                }};
            }
            catch (Exception exception)
            {
                // Any other exception raised in the try block, including one from a service call,
                // is returned as a Failure. It is attached as the result's exception and also
                // added as an Error message with ID 0.
                return new ExportDocumentToImageResult
                {
                    Exception = exception,
                    Status = ActionStatus.Failure,
                    Messages = {
                    new ActionMessage
                    {
                        Severity = ActionMessage.MessageSeverity.Error,
                        ID=0,
                        Text = exception.Message,
                        Category = "PrintAction"
                    }}
                };
            }
        }
    }
}
