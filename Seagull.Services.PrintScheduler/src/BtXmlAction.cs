using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Seagull.Framework.Utility;
using Seagull.Services.PrintScheduler.Contracts;
using System.ServiceModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Allows execution of a bartender task(XML Instruction) via Print Scheduler service.
    /// </summary>
    public class BtXmlAction : PrintSchedulerAction<BtXmlResult>
    {
        /// <summary>
        /// Represents Print element
        /// </summary>
        private const string PRINT_ELEMENT = "Print";

        /// <summary>
        /// Represents Command element
        /// </summary>
        private const string COMMAND_ELEMENT = "Command";

        /// <summary>
        /// Represents document history attribute
        /// </summary>
        private const string DOCUMENT_HISTORY_ATTRIBUTE = "DocumentHistory";

        /// <summary>
        /// Represents sourceengineidlist attribute.
        /// </summary>
        private const string SOURCENGINE_ATTRIBUTE = "SourceEngineIdList";

        // True if executing method waits for the task to complete and fetches results, else it returns immediately.
        private bool _waitForCompletion = true;

        private string _xmlString = string.Empty;

        private TimeSpan _pollingSleepTime = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// Creates a new instance of the BtXmlAction
        /// </summary>
        public BtXmlAction()
        {
        }

        /// <summary>
        /// XML instruction to execute. 
        /// </summary>
        public string XmlString
        {
            get
            {
                return _xmlString;
            }

            set
            {
                if (null == value)
                {
                    _xmlString = string.Empty;
                    return;
                }

                _xmlString = value;
            }
        }

        /// <summary>
        /// Specifies whether to close documents that are managed by the task after completion.
        /// </summary>
        public bool CloseDocumentsAfterCompletion { get; set; }

        /// <summary>
        /// Specifies whether to use the legacy XML processing model where the XML script is used as defined.
        /// By default, this is set to false, which uses the newer XML model
        /// where documents get an implict Close function after processing if none is defined.
        /// </summary>
        public bool UseLegacyXMLProcessing { get; set; }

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
        /// Internal only: this is used by product controls only to avoid automation check (e.g, no evaluation, AutomationEnabled) when this Btxml Action is used to export label to image
        /// This is not guaranteed to work forever as this workaround may be removed in a later release.
        /// </summary>
        internal bool BypassCheckingAutomationFeatureWhenExportLabelToImage { get; set; }

        /// <summary>
        /// Internal only: this is used for ImagePath export
        /// This is not guaranteed to work forever as this workaround may be removed in a later release.
        /// </summary>
        internal string CallerInfo { get; set; }

        /// <summary>
        /// Executes this Action.
        /// </summary>
        /// <param name="cancelToken">Token that can be used to cancel the action</param>
        /// <param name="waitForTaskSubmitted">Specifies whether this method should return once the task has been successfully submitted, or wait.</param>
        /// <param name="waitForCompletion">Specifies whether this method should return once the task has completed or wait.</param>
        /// <param name="timeoutMs">Specfies how long this method waits for task submission, in milliseconds.
        /// The method returns once the timeout elapses, even if the task has not been submitted yet.</param>
        internal void Run(CancellationToken cancelToken, bool waitForTaskSubmitted, bool waitForCompletion, int timeoutMs = 100)
        {
            // Common case should do a fire and forget
            _waitForCompletion = waitForCompletion;
            if (!waitForTaskSubmitted)
            {
                Run(cancelToken);
                return;
            }

            using (ManualResetEvent taskSubmittedOrAborted = new ManualResetEvent(false))
            {
                Action<BtXmlAction> handler = _ => { taskSubmittedOrAborted.Set(); };
                try
                {
                    TaskSubmittedOrAbortedEvent += handler;
                    Run(cancelToken);
                    if (CancellationToken.None == cancelToken)
                    {
                        taskSubmittedOrAborted.WaitOne(timeoutMs);
                    }
                    else
                    {
                        // Wait until either TaskIsSubmitted/Aborted ( via event)  or Cancelled event, or Timeout
                        WaitHandle.WaitAny(new[] { taskSubmittedOrAborted, cancelToken.WaitHandle }, timeoutMs);
                    }

                }
                finally
                {
                    // Unsubcribe TaskIsSubmitted
                    TaskSubmittedOrAbortedEvent -= handler;
                }
            }
        }

        /// <summary>
        /// Internal only event handler that  is fired to notify that task is submitted (or aborted).
        /// </summary>
        public event Action<BtXmlAction> TaskSubmittedOrAbortedEvent;

        /// <summary>
        /// Execute this BTXML against a Print Scheduler instance running on the specified IPC address
        /// </summary>
        /// <returns>Result of executing the task remotely.</returns>
        protected override BtXmlResult OnRun(CancellationToken token)
        {
            if (string.IsNullOrEmpty(_xmlString))
            {
                OnTaskSubmittedOrAborted();
                throw new ArgumentException("No XML string has been defined. Please define a XML string before attempting to run this task.");
            }

            try
            {
                // Create  a task to execute
                var printSchedulerTask = new PrintSchedulerBTXMLTask
                {
                    CloseDocumentsAfterCompletion = CloseDocumentsAfterCompletion,
                    ID = ID,
                    Name = Name,
                    TreatErrorMessagesAsFailure = TreatErrorMessagesAsFailure,
                    InteractiveUserName = InteractiveUserName,
                    IsInteractiveTask = IsInteractiveTask,
                    MaximumRetriesOnEngineFailure = MaximumRetriesOnEngineFailure,
                    UseLegacyXMLProcessing = UseLegacyXMLProcessing,
                    BypassCheckingAutomationFeatureWhenExportLabelToImage = BypassCheckingAutomationFeatureWhenExportLabelToImage,
                    IsolationID = IsolationID
                };



                // Install any callback for the task
                SetCallerInfoForTask(printSchedulerTask);

                string callerInfo = GetCallerInfo();
                printSchedulerTask.XMLScript = AddCallerInfoAndTrusted(XmlString, callerInfo);

                // Submit the task to run
                BtBatchTaskRequest taskRequest = new BtBatchTaskRequest { BtBatchTask = printSchedulerTask };
                taskRequest.BtBatchTask.IsolationID = IsolationID;

                using (PrintSchedulerServiceClient printSchedulerServiceClient = GetPrintSchedulerClient())
                {
                    if (token != CancellationToken.None)
                    {
                        token.ThrowIfCancellationRequested();
                    }
                    var taskResponse = printSchedulerServiceClient.SubmitBtBatch(taskRequest);
                    OnTaskSubmittedOrAborted();
                    if (taskResponse.ID != Guid.Empty)
                    {
                        PrintSchedulerTaskStatus taskStatus = PrintSchedulerTaskStatus.Submitted;

                        bool taskIsComplete = _waitForCompletion;

                        try
                        {
                            if (_waitForCompletion == false)
                            {
                                return new BtXmlResult();
                            }

                            // Wait for execution to complete                       

                            // Poll the current task status waiting for the task to finish running...
                            if (token != CancellationToken.None)
                            {
                                bool called = false;
                                WaitHandle[] checkStatusHandles = new WaitHandle[] { token.WaitHandle };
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

                                if (!called)
                                {
                                    token.ThrowIfCancellationRequested();
                                }
                            }
                            else
                            {
                                // Crude form of polling for CancelAsync
                                taskStatus = printSchedulerServiceClient.GetTaskStatus(taskResponse.ID, IsolationID);
                                while ((taskStatus != PrintSchedulerTaskStatus.Failure) && (taskStatus != PrintSchedulerTaskStatus.Timeout)
                                    && (taskStatus != PrintSchedulerTaskStatus.Success))
                                {
                                    taskStatus = printSchedulerServiceClient.GetTaskStatus(taskResponse.ID, IsolationID);
                                    Thread.Sleep(_pollingSleepTime);
                                }
                            }


                            // Process the response
                            taskResponse = printSchedulerServiceClient.GetBtBatchTask(taskResponse.ID, IsolationID);

                            BtXmlResult btxmlResult = new BtXmlResult();
                            btxmlResult.XmlResponse = taskResponse.BtBatchTask.XmlResponse;
                            btxmlResult.Status = GetActionStatusFromPrintServiceTaskStatus(taskResponse.BtBatchTask.PrintStatus);
                            foreach (PrintSchedulerTaskMessage jobMessage in taskResponse.BtBatchTask.Response)
                            {
                                btxmlResult.Messages.Add(ConvertPrintServiceMessageToActionMessage(
                                    jobMessage));
                            }

                            if (!string.IsNullOrEmpty(taskResponse.ExceptionMessage))
                            {
                                ActionException exception =
                                    new ActionException(
                                        taskResponse.ExceptionMessage);
                                exception.ErrorCode = (ActionException.PrintEngineExceptionErrorCode)taskResponse.PrintEngineExceptionErrorCode;
                                btxmlResult.Exception = exception;
                            }

                            return btxmlResult;
                        }
                        catch { taskIsComplete = true; throw; }
                        finally
                        {
                            // Cleanup                        
                            printSchedulerServiceClient.RemoveTask(taskResponse.ID, IsolationID, taskIsComplete);
                        }
                    }
                    else
                    {
                        return new BtXmlResult
                        {
                            Status = ActionStatus.Failure,
                            Messages =
                                {
                                    new ActionMessage
                                    {
                                        Severity = ActionMessage.MessageSeverity.Error,
                                        Category = "Print Scheduler",
                                        Text = taskResponse.ExceptionMessage,
                                    }

                                }
                        };
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return new BtXmlResult
                {
                    Status = ActionStatus.Cancelled
                };
            }
            catch (EndpointNotFoundException ex)
            {
                // Translate EndpointNotFoundException to custom exception
                ServiceConnectionException ex2 = new ServiceConnectionException("Print Scheduler could not be reached.", ex);
                return new BtXmlResult
                {
                    Exception = ex2,
                    Status = ActionStatus.Failure,
                    Messages = {
                    new ActionMessage
                    {
                        Severity = ActionMessage.MessageSeverity.Error,
                        ID=0,
                        Text = ex2.Message,
                        Category = "PrintAction"
                    }
                }
                };
            }
            catch (Exception ex)
            {
                return new BtXmlResult
                {
                    Exception = ex,
                    Status = ActionStatus.Failure,
                    Messages = {
                    new ActionMessage
                    {
                        Severity = ActionMessage.MessageSeverity.Error,
                        ID=0,
                        Text = ex.Message,
                        Category = "PrintAction"
                    }
                }
                };
            }
            finally
            {
                OnTaskSubmittedOrAborted();
            }
        }

        /// <summary>
        /// Return the calller info for this action: 
        /// For Print Portal, the calller info is encrypted value of "PrintPortal"
        /// Otherwise the CallerInfo property is used.
        /// </summary>
        /// <returns>Caller information in this action.</returns>
        private string GetCallerInfo()
        {
            string callerInfo = CallerInfo;
            if ((!string.IsNullOrEmpty(_callingAssemblyName))
                && _callingAssemblyName.ToLowerInvariant().Contains("printportal"))
            {
                callerInfo = Base64Encryptor.Encrypt("PrintPortal");
            }
            return callerInfo;
        }

        /// <summary>
        /// Add a CallerInfo element and a trusted attribute to btxml script if needed, then return modified btxml.
        /// </summary>
        /// <param name="xmlString">xml string to be added</param>
        /// <param name="callerInfo">indicate where the btxml string comes from. If null or empty, no CallerInfo element is added.</param>
        /// <returns>modified xml or the original one if there is no change.</returns>
        private string AddCallerInfoAndTrusted(string xmlString, string callerInfo)
        {
            string newXmlString = xmlString;
            if (!ValidateBTXML(xmlString, out newXmlString))
            {
                return newXmlString;
            }
            try
            {
                var root = XElement.Load(new StringReader(xmlString));
                if (!string.IsNullOrEmpty(callerInfo))
                {
                    var commands = from el in root.Elements(COMMAND_ELEMENT) select el;
                    foreach (var command in commands)
                    {
                        var prints = (from el in command.Elements(PRINT_ELEMENT) select el).ToList();
                        foreach (var print in prints)
                        {
                            AddCallerInfoElement(print, callerInfo);
                        }

                        var reprints = (from el in command.Elements("Reprint") select el).ToList();
                        foreach (var reprint in reprints)
                        {
                            AddCallerInfoElement(reprint, callerInfo);
                        }
                    }
                }

                AddTrustedAttribute(root);

                var sw = new StringWriter();
                root.Save(sw);
                return sw.ToString();
            }
            catch
            {
                // Something wrong with the conversion, return the original btxml
                return xmlString;
            }
        }

        /// <summary>
        /// Removes the attributes used for internal purpses only.
        /// </summary>
        /// <param name="xmlDoc">The source XML document containing the attributes.</param>
        private void RemoveInternalAttributes(XmlDocument xmlDoc)
        {
            var nodes = xmlDoc.GetElementsByTagName(COMMAND_ELEMENT);
            foreach (var node in nodes)
            {
                var printNode = ((XmlNode)node).SelectSingleNode(PRINT_ELEMENT);
                if (printNode != null)
                {
                    var attribute = printNode.Attributes[SOURCENGINE_ATTRIBUTE];
                    if (attribute != null)
                    {
                        printNode.Attributes.Remove(attribute);
                    }

                    attribute = printNode.Attributes[DOCUMENT_HISTORY_ATTRIBUTE];
                    if (attribute != null)
                    {
                        printNode.Attributes.Remove(attribute);
                    }
                }
            }
        }

        // Validate the btxml string against it's schema
        private bool ValidateBTXML(string xmlString, out string internalVariableFreeXmlString)
        {
            internalVariableFreeXmlString = xmlString;
            try
            {
                // Create and load a XmlDocument
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(internalVariableFreeXmlString);

                // Trusted scripts skip schema validation
                if (BypassValidation(doc))
                {
                    return true;
                }

                // Remove the attributes that are used internally so we do not break xsd validation
                RemoveInternalAttributes(doc);
                // Regenerate our xml document 
                internalVariableFreeXmlString = doc.OuterXml;

                // Get the name of the xsd file referenced in the script 
                string xsdFileName = GetBtXMLXsdFileName(doc);

                // Get us the path to application folder 
                string appPath = Path.Combine(GetApplicationDictionaryName(), xsdFileName);
                // reset the reader with our internalVariableFreeXmlString
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.Schemas.Add(null, appPath);
                settings.ValidationType = ValidationType.Schema;
                XmlReader reader = XmlReader.Create(new StringReader(internalVariableFreeXmlString), settings);

                // Validate the XML
                doc.Load(reader);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Returns the application directory in which this program resides.
        private string GetApplicationDictionaryName()
        {
            string entryAssemblyLocation = null;
            try
            {
                entryAssemblyLocation = Assembly.GetEntryAssembly()?.Location;
            }
            catch { /* If there is any exception, ignore it */ }

            if (string.IsNullOrEmpty(entryAssemblyLocation))
            {
                string callerInfo = GetCallerInfo();
                if (!string.IsNullOrEmpty(callerInfo))
                {
                    try
                    {
                        var decryptedPath = Base64Encryptor.Decrypt(callerInfo);
                        if (!string.IsNullOrEmpty(decryptedPath))
                        {
                            entryAssemblyLocation = Assembly.ReflectionOnlyLoad(decryptedPath)?.Location;
                        }
                    }
                    catch { /* If there is any exception, ignore it */ }
                }
            }
            return Path.GetDirectoryName(entryAssemblyLocation);
        }

        // Check whether this BTXML biypassing validation
        private bool BypassValidation(XmlDocument xmlDoc)
        {
            var commands = xmlDoc.GetElementsByTagName("XMLScript");
            if (commands.Count == 0)
            {
                throw new Exception("Wrong BtXML format");
            }

            var trustedAttr = commands[0].Attributes["Trusted"];
            // A script marked as trusted is not validated
            return (trustedAttr != null && Convert.ToBoolean(trustedAttr.Value));

        }

        // Get the name of the xsd file specified in schema attribute 
        private string GetBtXMLXsdFileName(XmlDocument xmlDoc)
        {
            string xsdFileName = null;
            var elements = xmlDoc.GetElementsByTagName("XMLScript");
            if (elements.Count == 0)
            {
                throw new Exception("Invalid BTXML script");
            }

            var xmlScriptNode = elements[0];

            var versionAttribute = xmlScriptNode.Attributes["Version"];
            if (versionAttribute == null)
            {
                throw new Exception("Invalid BTXML script version");
            }
            string version = versionAttribute.Value;
            version = version.Trim();
            Regex reg = new Regex(@"\d[\.,]\d");
            var match = reg.Match(version);
            if (match != null && match.Success == true)
            {
                version = match.Value.Replace(",", ".");//support "," as a digital separator
            }
            else
            {
                version = Convert.ToDecimal(version).ToString("#.0");
            }

            if (version != "1.0" && version != "2.0")
            {
                throw new Exception(string.Format("Invalid BTXML script version {0}", version));
            }

            var schemaAttribute = xmlScriptNode.Attributes["noNamespaceSchemaLocation"];
            if (schemaAttribute != null)
            {
                xsdFileName = schemaAttribute.Value;
            }

            if (string.IsNullOrEmpty(xsdFileName))
            {
                xsdFileName = string.Format("btxmlscript_{0}.xsd", version);
            }
            return xsdFileName;
        }

        // Add a trusted attribute for the root element.
        private void AddTrustedAttribute(XElement root)
        {
            var attribute = root.Attribute("Trusted");
            if (attribute == null)
            {
                attribute = new XAttribute("Trusted", "true");
                root.Add(attribute);
            }
            else
            {
                attribute.Value = "true";
            }
        }

        // Add CallerInfo element. Do not add one if there is already an element with CallerInfo element.
        // Return true if it is added. Return false if it is not added.
        private bool AddCallerInfoElement(XElement element, string callerInfo)
        {
            var oldCallerInfos = element.Elements("CallerInfo");
            if (oldCallerInfos == null || oldCallerInfos.Count() == 0)
            {
                XElement callerInfoElement = new XElement("CallerInfo", callerInfo);
                element.Add(callerInfoElement);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Helper method used to raise the TaskIsSubmitted event
        /// </summary>
        private void OnTaskSubmittedOrAborted()
        {
            if (TaskSubmittedOrAbortedEvent != null)
            {
                try
                {
                    TaskSubmittedOrAbortedEvent(this);
                }
                catch { }
            }
        }

    }
}
