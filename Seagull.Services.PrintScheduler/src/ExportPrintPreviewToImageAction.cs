using System;
using Seagull.Services.PrintScheduler.Contracts;
using System.Threading;
using System.ServiceModel;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Export Print Preview to Images action. This action will run a print engine to generate the preview images, and will then export the images and delete
    /// the engine. 
    /// </summary>
    public class ExportPrintPreviewToImageAction : PrintSchedulerAction<ExportPrintPreviewToImageResult>
    {
        private string _documentFileName;
        private string _outputDirectory;
        private Document _document; 
        /// <summary>
        /// Empty rather than null, so the task always gets a non-null page range.
        /// </summary>
        private string _pageRange = String.Empty;
        /// <summary>
        /// Default poll interval; the PollingSleepTime setter keeps it at 50 ms or more.
        /// </summary>
        private TimeSpan _pollingSleepTime = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportPrintPreviewToImageAction" /> class.
        /// </summary>
        /// <param name="documentFileName">Name of the Document file.</param>
        /// <param name="outputDirectory">The output directory for images.</param>
        /// <param name="fileNameTemplate">The file name template for the exported images.</param>
        /// <exception cref="System.ArgumentException">
        /// The file name template must be defined, and can not be empty or null.
        /// </exception>
        public ExportPrintPreviewToImageAction(string documentFileName , string outputDirectory , string fileNameTemplate)
        {
            // Checked before any state is built, so a blank template fails with this message and
            // not the one from ExportImageTemplate.
            if (string.IsNullOrWhiteSpace(fileNameTemplate))
            {
                throw new ArgumentException("The file name template must be defined, and can not be empty or null.");
            }
            // Set first so Document is never null, even if a later setter throws.
            Document = new Document();
            ImageTemplate = new ExportImageTemplate(fileNameTemplate);
            // Setters follow, so a blank document name or output directory throws from the
            // constructor.
            DocumentFileName = documentFileName;
            OutputDirectory = outputDirectory;
            OverwriteOption = OverwriteOptions.Overwrite;
        }

        /// <summary>
        /// Gets or sets the name of the document file.
        /// </summary>
        /// <value>The name of the document file.</value>
        /// <exception cref="System.ArgumentException">The Document file name must be a valid BarTender document name.</exception>
        public string DocumentFileName
        {
            get
            {
                return _documentFileName;
            }
            set
            {
                // Only blankness is checked; the file's existence and type are not validated here.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("The Document file name must be a valid BarTender document name.");
                }
                _documentFileName = value;
            }
        }

        /// <summary>
        /// Gets or sets the document password.
        /// </summary>
        /// <value>The document password.</value>
        public string DocumentPassword { get; set; }

        /// <summary>
        /// Gets or sets the output directory.
        /// </summary>
        /// <value>The output directory.</value>
        /// <exception cref="System.ArgumentException">The output directory must be valid.</exception>
        public string OutputDirectory
        {
            get
            {
                return _outputDirectory;
            }
            set
            {
                // Only blankness is checked; the directory is not checked for existence here.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("The output directory must be valid.");
                }
                _outputDirectory= value;
            }
        }

        /// <summary>
        /// Gets the image template.
        /// </summary>
        /// <value>The image template.</value>
        public ExportImageTemplate ImageTemplate { get; private set; }

        /// <summary>
        /// Gets or sets the overwrite option.
        /// </summary>
        /// <value>The overwrite option.</value>
        public OverwriteOptions OverwriteOption { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [close format after completion].
        /// </summary>
        /// <value><c>true</c> if [close format after completion]; otherwise, <c>false</c>.</value>
        public bool CloseFormatAfterCompletion { get; set; }

        /// <summary>
        /// Gets or sets the page range.
        /// </summary>
        /// <value>The page range.</value>
        public string PageRange
        {
            get{
                return _pageRange;
            }
            set{
                // Null is stored as empty, so the getter never returns null.
                if(value == null)
                {
                    _pageRange = String.Empty;
                }else{
                    _pageRange = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the print document.
        /// </summary>
        /// <value>The document.</value>
        public Document Document
        {
            get { return _document; }
            set {
                // Null resets to a new default Document; otherwise a copy is kept, so later
                // changes to the caller's object are not seen by this action.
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
        /// Gets or sets the polling sleep time. Defines how often the action polls Print Scheduler for changes
        /// to the print task status.
        /// </summary>
        /// <value>The polling sleep time.</value>
        public TimeSpan PollingSleepTime { 
            get {
                return _pollingSleepTime;
            }
            set {
                // Clamped so polling cannot spin too fast; for example, 10 ms becomes 50 ms. Zero
                // and negative values are clamped the same way.
                if(value.TotalMilliseconds < 50)
                {
                    _pollingSleepTime = TimeSpan.FromMilliseconds(50);
                } else {
                    _pollingSleepTime = value;
                }
            }
        }
		
		/// <summary>
		/// Gets or sets a value indicating whether the task runs as an interactive task.
		/// </summary>
		/// <value><c>true</c> if the task is interactive; otherwise, <c>false</c>.</value>
		public bool IsInteractiveTask { get; set; }

        /// <summary>
        /// Interactive User Name.
        /// </summary>
        /// <value>The interactove user name.</value>
        public string InteractiveUserName { get; set; }

        /// <summary>
        /// Called when [run].
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>ExportPrintPreviewToImageResult.</returns>
        protected override ExportPrintPreviewToImageResult OnRun(CancellationToken token)
        {
            try{
                //Create the task.
                PrintSchedulerExportPrintPreviewToImageTask task = new PrintSchedulerExportPrintPreviewToImageTask();
                    //task specific parameters:
                    task.CloseFormatAfterCompletion = CloseFormatAfterCompletion;
                    // The task is built from a snapshot of the action's properties; changes made
                    // after this point do not reach it.
                    task.Directory = OutputDirectory;
                    task.LabelFormatFileName = DocumentFileName;
                    task.DocumentPassword = DocumentPassword;
                    task.fileNameTemplate = ImageTemplate.FileNameTemplate;
                    task.ColorDepth = ConvertExportColorDepthToServiceColorDepth(ImageTemplate.ColorDepth);
                    task.DocumentProperties = Document.GetLabelFormatProperties();
                    task.ImageType = (Contracts.ImageType)ImageTemplate.ImageType;
                    task.OverwriteOptions = (Contracts.OverwriteOptions)OverwriteOption;
                    // The resolution, colour depth and image type are taken from ImageTemplate,
                    // which is created in the constructor and cannot be replaced.
                    task.Resolution = ImageTemplate.ImageResolution.ConvertToResolutionProperties();
                    task.BackgroundColor = ImageTemplate.BackgroundColor;

                    //Common parameters:
                    task.ID = ID;
                    task.Name = Name;
                    task.TreatErrorMessagesAsFailure = TreatErrorMessagesAsFailure;
                    task.InteractiveUserName = InteractiveUserName;
					task.IsInteractiveTask = IsInteractiveTask;
                    task.MaximumRetriesOnEngineFailure = MaximumRetriesOnEngineFailure;
                    task.IsolationID = IsolationID;
                    task.PageRange = PageRange;
                    // Must run after the task fields are set and before the request is sent, so
                    // caller details travel with the task.
                    SetCallerInfoForTask(task);
                ExportPrintPreviewToImageRequest request = new ExportPrintPreviewToImageRequest();
                request.ExportPrintPreviewToImageTask = task;
                
                //Create the Print Scheduler client.
                using (PrintSchedulerServiceClient client = GetPrintSchedulerClient())
                {
                // Checked after the client is created but before queueing, so a cancelled run
                // never submits a task.
                if (token != CancellationToken.None)
                {
                    token.ThrowIfCancellationRequested();
                }
                //Call the Service to queue the task:
                ExportPrintPreviewToImageResponse returnVal = client.ExportPrintPreviewToImages(request);
                // An empty ID means the service did not queue the task; nothing needs removing, so
                // only the service's message is returned.
                if (returnVal.ID != System.Guid.Empty)
                    {
                        PrintSchedulerTaskStatus status = PrintSchedulerTaskStatus.Submitted;
                        try
                        {
                            if (token != CancellationToken.None)
                            {
                                bool cancelled = false;
                                // Waiting on the token's handle lets a cancellation end the wait
                                // at once, instead of after a full polling interval.
                                var cancelEvent = new WaitHandle[] { token.WaitHandle };

                                // WaitAny returns a non-timeout index only when the token is
                                // signalled; each timeout triggers one status poll.
                                while (WaitHandle.WaitAny(cancelEvent, _pollingSleepTime) == WaitHandle.WaitTimeout)
                                {
                                    status = client.GetTaskStatus(returnVal.ID, IsolationID);
                                    if (status == PrintSchedulerTaskStatus.Success || status == PrintSchedulerTaskStatus.Failure ||
                                        status == PrintSchedulerTaskStatus.Timeout)
                                    {
                                        // The flag means the task reached a terminal state, not
                                        // that it was cancelled; it selects the normal result path
                                        // below.
                                        cancelled = true;
                                        break;
                                    }
                                }

                                // The loop ended because the token was signalled, so this throws
                                // and the outer catch returns a Cancelled result; the finally
                                // block still removes the task first.
                                if (!cancelled)
                                {
                                    token.ThrowIfCancellationRequested();
                                }
                            }
                            else
                            {
                                //Wait until the task is complete
                                status = client.GetTaskStatus(returnVal.ID, IsolationID);
                                // Without a token, this waits with no time limit until the task
                                // ends as Finished, Failed or Canceled.
                                while (status != PrintSchedulerTaskStatus.Success && status != PrintSchedulerTaskStatus.Failure &&
                                    status != PrintSchedulerTaskStatus.Timeout)
                                {
                                    System.Threading.Thread.Sleep(_pollingSleepTime);
                                    status = client.GetTaskStatus(returnVal.ID, IsolationID);
                                }
                            }
                        
                            //Get the Messages
                            returnVal = client.GetExportedPrintPreviewImages(returnVal.ID, IsolationID);
                            ExportPrintPreviewToImageResult result = new ExportPrintPreviewToImageResult();
                            result.NumberOfPreviews = returnVal.ExportPrintPreviewToImageTask.NumberOfPreviews;
                            result.Status = GetActionStatusFromPrintServiceTaskStatus(returnVal.ExportPrintPreviewToImageTask.PrintStatus);
                            // Each server message is converted to an action message in the same
                            // order.
                            foreach (PrintSchedulerTaskMessage message in returnVal.ExportPrintPreviewToImageTask.Response)
                            {
                                result.Messages.Add(ConvertPrintServiceMessageToActionMessage(message));
                            }
                            // A server exception is attached to the result but does not change the
                            // status taken from the task.
                            if (!string.IsNullOrEmpty(returnVal.ExceptionMessage))
                            {
                                ActionException exception = new ActionException(returnVal.ExceptionMessage);
                                exception.ErrorCode = (ActionException.PrintEngineExceptionErrorCode)returnVal.PrintEngineExceptionErrorCode;
                                result.Exception = exception;
                            }
                            return result;
                        }
                        finally 
                        {
                            // Runs on success, cancellation and failure, so the queued task is
                            // always removed from the scheduler once the task has an ID.
                            client.RemoveTask(returnVal.ID, IsolationID, true);
                        }
                    }
                    else{
                        return new ExportPrintPreviewToImageResult()
                        {
                            Status = ActionStatus.Failure,
                            Messages = { new ActionMessage() { Severity = ActionMessage.MessageSeverity.Error, Category = "Print Scheduler", Text = returnVal.ExceptionMessage} }
                        };
                    }
                }
            }
            catch (OperationCanceledException){
                // Raised by ThrowIfCancellationRequested above; it becomes a Cancelled result
                // rather than propagating.
                return new ExportPrintPreviewToImageResult() { Status = ActionStatus.Cancelled };
            }
            catch (EndpointNotFoundException eex){
                // An unreachable endpoint is wrapped so callers can tell a connection failure
                // apart from other errors.
                ServiceConnectionException cex= new ServiceConnectionException("Print Scheduler could not be reached.", eex);
                return new ExportPrintPreviewToImageResult()
                {
                    Exception = cex,
                    Status = ActionStatus.Failure,
                    Messages = { new ActionMessage() { Severity = ActionMessage.MessageSeverity.Error, ID = 0, Text = cex.Message, Category = "PrintAction" } }
                };
            }
            catch (Exception ex){
                // Every other exception is returned as a Failure result, so OnRun never throws to
                // its caller.
                return new ExportPrintPreviewToImageResult()
                {
                    Exception = ex,
                    Status = ActionStatus.Failure,
                    Messages = { new ActionMessage() { Severity = ActionMessage.MessageSeverity.Error, ID = 0, Text = ex.Message, Category = "PrintAction" } }
                };
            }
        }
    }
}
