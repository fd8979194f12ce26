// Stand-in for the BarTender print scheduler service: it queues each task, runs it on a print SDK
// stand-in engine in this process and keeps its status, messages and result until the client
// removes it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Seagull.BarTender.Print;
using Seagull.Services.PrintScheduler.Contracts;
using ImageType = Seagull.BarTender.Print.ImageType;
using MessageSeverity = Seagull.Services.PrintScheduler.Contracts.MessageSeverity;
using SdkSeverity = Seagull.BarTender.Print.MessageSeverity;

namespace PrintSchedulerService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PrintSchedulerStandIn : IPrintSchedulerService
    {
        private class Entry
        {
            public PrintSchedulerTask Task;
            public string ExceptionMessage;
            public PrintEngineExceptionErrorCode ErrorCode = PrintEngineExceptionErrorCode.Unknown;
            public bool RemoveWhenDone;
        }

        private readonly ConcurrentDictionary<(Guid, Guid), Entry> _tasks = new ConcurrentDictionary<(Guid, Guid), Entry>();
        private readonly ConcurrentDictionary<Guid, bool> _stoppedIsolations = new ConcurrentDictionary<Guid, bool>();
        private readonly string[] _printers;
        private volatile bool _running = true;

        /// <param name="printers">The printers this service drives besides the installed ones.</param>
        public PrintSchedulerStandIn(IEnumerable<string> printers)
        {
            _printers = printers.ToArray();
        }

        public ServiceSettingsContract ServiceSettings { get; set; } = new ServiceSettingsContract();

        public void Start()
        {
            // This only lets Queue accept tasks again; no engine starts here, because Run creates
            // one for each task.
            _running = true;
        }

        /// <summary>
        /// Refuses new tasks; unless forced, waits up to timeout ms for the running ones.
        /// </summary>
        public void Stop(int timeout, bool forceTerminate)
        {
            // forceTerminate only skips the wait; tasks already running carry on in the background
            // instead of being cut off.
            _running = false;
            var watch = Stopwatch.StartNew();
            while (!forceTerminate && watch.ElapsedMilliseconds < timeout && _tasks.Values.Any(e => !IsFinished(e.Task.PrintStatus)))
            {
                System.Threading.Thread.Sleep(50);
            }
        }

        public PrintTaskResponse Print(PrintTaskRequest request)
        {
            return Queue(request.Task, new PrintTaskResponse(), (engine, task) =>
            {
                var document = Open(engine, task.Document, task.DocumentPassword, task.DocumentProperties);
                var result = document.Print(task.JobName, out var messages);
                document.Close(SaveOptions.DoNotSaveChanges);
                return (result, messages);
            });
        }

        public PrintTaskResponse GetPrintTask(Guid id, Guid isolationId)
        {
            return Get(id, isolationId, (PrintSchedulerPrintTask task) => new PrintTaskResponse { PrintTask = task });
        }

        public BtBatchTaskResponse SubmitBtBatch(BtBatchTaskRequest request)
        {
            return Queue(request.BtBatchTask, new BtBatchTaskResponse(), (engine, task) =>
            {
                task.XmlResponse = engine.XMLScript(task.XMLScript, XMLSourceType.String, out var messages);
                return (Result.Success, messages);
            });
        }

        public BtBatchTaskResponse GetBtBatchTask(Guid taskID, Guid isolationId)
        {
            return Get(taskID, isolationId, (PrintSchedulerBTXMLTask task) => new BtBatchTaskResponse { BtBatchTask = task });
        }

        public ExportFormatToImageResponse ExportFormatToImage(ExportFormatToImageRequest request)
        {
            return Queue(request.ExportFormatToImageTask, new ExportFormatToImageResponse(), (engine, task) =>
            {
                var document = Open(engine, task.LabelFormatFileName, task.DocumentPassword, task.DocumentProperties);
                var result = document.ExportPrintPreviewToFile(Path.GetDirectoryName(Path.GetFullPath(task.FileName)), Path.GetFileName(task.FileName),
                    (ImageType)task.ImageType, (Seagull.BarTender.Print.ColorDepth)task.ColorDepth, ResolutionOf(task.Resolution),
                    System.Drawing.Color.White, (Seagull.BarTender.Print.OverwriteOptions)task.OverwriteOptions, false, false, out var messages);
                document.Close(SaveOptions.DoNotSaveChanges);
                return (result, messages);
            });
        }

        public ExportFormatToImageResponse GetExportedFormatImage(Guid id, Guid isolationId)
        {
            return Get(id, isolationId, (PrintSchedulerExportFormatToImageTask task) => new ExportFormatToImageResponse { ExportFormatToImageTask = task });
        }

        /// <summary>
        /// Exports every page (the stand-in engine has no page ranges); NumberOfPreviews counts the
        /// image files written.
        /// </summary>
        public ExportPrintPreviewToImageResponse ExportPrintPreviewToImages(ExportPrintPreviewToImageRequest request)
        {
            return Queue(request.ExportPrintPreviewToImageTask, new ExportPrintPreviewToImageResponse(), (engine, task) =>
            {
                var document = Open(engine, task.LabelFormatFileName, task.DocumentPassword, task.DocumentProperties);
                var before = FilesIn(task.Directory);
                var result = document.ExportPrintPreviewToFile(task.Directory, task.fileNameTemplate, (ImageType)task.ImageType,
                    (Seagull.BarTender.Print.ColorDepth)task.ColorDepth, ResolutionOf(task.Resolution), task.BackgroundColor,
                    (Seagull.BarTender.Print.OverwriteOptions)task.OverwriteOptions, false, true, out var messages);
                task.NumberOfPreviews = FilesIn(task.Directory).Count(f => !before.TryGetValue(f.Key, out var written) || written != f.Value);
                document.Close(SaveOptions.DoNotSaveChanges);
                return (result, messages);
            });
        }

        public ExportPrintPreviewToImageResponse GetExportedPrintPreviewImages(Guid id, Guid isolationId)
        {
            return Get(id, isolationId, (PrintSchedulerExportPrintPreviewToImageTask task) => new ExportPrintPreviewToImageResponse { ExportPrintPreviewToImageTask = task });
        }

        public PrintSchedulerTaskStatus GetTaskStatus(Guid taskID, Guid isolationId)
        {
            var entry = Find(taskID, isolationId);
            lock (entry)
            {
                return entry.Task.PrintStatus;
            }
        }

        /// <summary>
        /// A task still running is removed when it finishes, unless removeImmediately is set.
        /// </summary>
        public void RemoveTask(Guid id, Guid isolationId, bool removeImmediately)
        {
            if (!_tasks.TryGetValue((id, isolationId), out var entry))
            {
                return;
            }
            lock (entry)
            {
                if (removeImmediately || IsFinished(entry.Task.PrintStatus))
                {
                    _tasks.TryRemove((id, isolationId), out _);
                }
                else
                {
                    entry.RemoveWhenDone = true;
                }
            }
        }

        public GetPrintersResponse GetPrinters(GetPrintersRequest request)
        {
            return new GetPrintersResponse { Printers = AllPrinters() };
        }

        public GetPrinterInfoResponse GetPrinterInfo(GetPrinterInfoRequest request)
        {
            if (!AllPrinters().Contains(request.PrinterName))
            {
                return new GetPrinterInfoResponse { ExceptionMessage = $"The printer '{request.PrinterName}' was not found." };
            }
            return new GetPrinterInfoResponse
            {
                PrinterInfo = new PrinterInfo
                {
                    Name = request.PrinterName,
                    Port = string.Empty,
                    Location = string.Empty,
                    Comment = _printers.Contains(request.PrinterName) ? "Printer of the print scheduler stand-in" : string.Empty,
                    Model = string.Empty
                }
            };
        }

        public IsolatedTaskManagerCommandResponse RunIsolatedEngineCommand(IsolatedTaskManagerCommandRequest request)
        {
            switch (request.Command)
            {
                case IsolatedTaskManagerCommand.StopEngines:
                    // StopEngines only refuses new tasks for the isolation; tasks already running
                    // still finish normally.
                    _stoppedIsolations[request.IsolationId] = true;
                    break;
                case IsolatedTaskManagerCommand.StartEngines:
                    _stoppedIsolations.TryRemove(request.IsolationId, out _);
                    break;
                case IsolatedTaskManagerCommand.RemoveTaskManager:
                    _stoppedIsolations.TryRemove(request.IsolationId, out _);
                    // Any task that is still running goes on in the background after its entry is
                    // dropped, and its result can then no longer be fetched.
                    foreach (var key in _tasks.Keys.Where(k => k.Item2 == request.IsolationId))
                    {
                        _tasks.TryRemove(key, out _);
                    }
                    break;
            }
            return new IsolatedTaskManagerCommandResponse();
        }

        /// <summary>
        /// One task manager per isolation id in use, each with the engine of this process.
        /// </summary>
        public IsolatedTaskManagerInformationResponse GetIsolatedTaskManagerInformation(IsolatedTaskManagerInformationRequest request)
        {
            var isolations = _tasks.Keys.Select(k => k.Item2).Concat(_stoppedIsolations.Keys).Where(i => i != Guid.Empty).Distinct();
            return new IsolatedTaskManagerInformationResponse
            {
                TaskManagers = isolations.Select(isolation => new IsolatedTaskManagerInfo
                {
                    IsolationId = isolation,
                    EnginesInfo =
                    {
                        new IsolatedEngineInfo
                        {
                            // Every isolation reports this process and says it is responding,
                            // because no separate engine process exists here.
                            ProcessId = Process.GetCurrentProcess().Id,
                            IsAlive = !_stoppedIsolations.ContainsKey(isolation),
                            IsPrinting = _tasks.Any(t => t.Key.Item2 == isolation && t.Value.Task.PrintStatus == PrintSchedulerTaskStatus.Started),
                            IsResponding = true
                        }
                    }
                }).ToList()
            };
        }

        public PrintServiceInfo GetPrintServiceInfo()
        {
            // Only default values come back, whereas the BarTender service fills in details about
            // itself.
            return new PrintServiceInfo();
        }

        public CommandLineTaskResponse ProcessCommandLine(CommandLineTaskRequest commandLineRequest)
        {
            // The BarTender service runs command-line tasks; here each request is answered at once
            // with FeaturesNotSupported, and no task is queued.
            return NotSupported(new CommandLineTaskResponse(), "Command lines");
        }

        public GetLabelInfoResponse RequestFormatInformation(GetLabelInfoRequest request)
        {
            return NotSupported(new GetLabelInfoResponse(), "Format information");
        }

        public GetLabelInfoResponse GetFormatInformation(Guid id, Guid isolationId)
        {
            return NotSupported(new GetLabelInfoResponse(), "Format information");
        }

        public LoadServiceSettingsDocumentResponse LoadServiceSettingsDocument(LoadServiceSettingsDocumentRequest request)
        {
            return NotSupported(new LoadServiceSettingsDocumentResponse(), "Service settings documents");
        }

        private static T NotSupported<T>(T response, string what) where T : PrintSchedulerResponse
        {
            response.ExceptionMessage = what + " are not supported by the print scheduler stand-in.";
            response.PrintEngineExceptionErrorCode = PrintEngineExceptionErrorCode.FeaturesNotSupported;
            return response;
        }

        /// <summary>
        /// Queues the task and runs it in the background; the response carries the task id, or an
        /// empty id and the reason when the task is refused.
        /// </summary>
        private TResponse Queue<TTask, TResponse>(TTask task, TResponse response, Func<Engine, TTask, (Result, Messages)> run)
            where TTask : PrintSchedulerTask where TResponse : PrintSchedulerResponse
        {
            if (task == null)
            {
                response.ExceptionMessage = "The request carries no task.";
                return response;
            }
            if (!_running || _stoppedIsolations.ContainsKey(task.IsolationID))
            {
                response.ExceptionMessage = "The print engines are stopped.";
                response.PrintEngineExceptionErrorCode = PrintEngineExceptionErrorCode.NotStarted;
                return response;
            }
            if (task.ID == Guid.Empty)
            {
                task.ID = Guid.NewGuid();
            }
            task.PrintStatus = PrintSchedulerTaskStatus.Submitted;
            task.Response = new List<PrintSchedulerTaskMessage>();
            var entry = new Entry { Task = task };
            _tasks[(task.ID, task.IsolationID)] = entry;
            response.ID = task.ID;
            Task.Run(() => Run(entry, task, run));
            return response;
        }

        private void Run<TTask>(Entry entry, TTask task, Func<Engine, TTask, (Result, Messages)> run) where TTask : PrintSchedulerTask
        {
            lock (entry)
            {
                task.PrintStatus = PrintSchedulerTaskStatus.Started;
            }
            var status = PrintSchedulerTaskStatus.Failure;
            var messages = new List<PrintSchedulerTaskMessage>();
            string exceptionMessage = null;
            var errorCode = PrintEngineExceptionErrorCode.Unknown;
            try
            {
                // Each task gets a fresh engine in this process, whereas the BarTender service
                // runs tasks on engines it keeps in separate processes.
                using (var engine = new Engine(true))
                {
                    var (result, engineMessages) = run(engine, task);
                    messages.AddRange(engineMessages.Select(m => new PrintSchedulerTaskMessage
                    {
                        ID = m.ID,
                        Category = m.Category,
                        Text = m.Text,
                        Severity = m.Severity == SdkSeverity.Error ? MessageSeverity.Error
                            : m.Severity == SdkSeverity.Warning ? MessageSeverity.Warning : MessageSeverity.Information
                    }));
                    var failed = result != Result.Success
                        || (task.TreatErrorMessagesAsFailure && messages.Any(m => m.Severity == MessageSeverity.Error));
                    status = failed ? PrintSchedulerTaskStatus.Failure : PrintSchedulerTaskStatus.Success;
                }
            }
            catch (FileNotFoundException ex)
            {
                exceptionMessage = ex.Message;
                errorCode = PrintEngineExceptionErrorCode.FileNotFound;
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
            }
            lock (entry)
            {
                task.Response = messages;
                entry.ExceptionMessage = exceptionMessage;
                entry.ErrorCode = errorCode;
                task.PrintStatus = status;
                if (entry.RemoveWhenDone)
                {
                    _tasks.TryRemove((task.ID, task.IsolationID), out _);
                }
            }
        }

        private TResponse Get<TTask, TResponse>(Guid id, Guid isolationId, Func<TTask, TResponse> response)
            where TTask : PrintSchedulerTask where TResponse : PrintSchedulerResponse
        {
            var entry = Find(id, isolationId);
            lock (entry)
            {
                if (!(entry.Task is TTask task))
                {
                    throw new FaultException($"The task {id} is a {entry.Task.GetType().Name}.");
                }
                var result = response(task);
                result.ID = id;
                result.ExceptionMessage = entry.ExceptionMessage;
                result.PrintEngineExceptionErrorCode = entry.ErrorCode;
                return result;
            }
        }

        private Entry Find(Guid id, Guid isolationId)
        {
            if (_tasks.TryGetValue((id, isolationId), out var entry))
            {
                return entry;
            }
            throw new FaultException($"No task {id} in isolation {isolationId}.");
        }

        /// <summary>
        /// Opens the document on the engine with the task's printer and copies, and its data values
        /// set on the substrings of the same names.
        /// </summary>
        private static LabelFormatDocument Open(Engine engine, string fileName, string password, DocumentProperties properties)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException($"The document '{fileName}' was not found.", fileName);
            }
            var document = engine.Documents.Open(fileName, password, properties?.Printer);
            if (properties == null)
            {
                return document;
            }
            if (properties.CopiesPerSerialNumber > 0)
            {
                document.PrintSetup.IdenticalCopiesOfLabel = properties.CopiesPerSerialNumber;
            }
            var values = new[] { properties.NamedDataSourceFields, properties.QueryPromptFields, properties.DataEntryFields, properties.GlobalDataFields };
            foreach (var value in values.Where(v => v != null).SelectMany(v => v))
            {
                document.SubStrings[value.Key].Value = value.Value;
            }
            return document;
        }

        private static Resolution ResolutionOf(ResolutionProperties resolution)
        {
            return new Resolution(resolution != null && resolution.DPI > 0 ? resolution.DPI : 96);
        }

        private static Dictionary<string, DateTime> FilesIn(string directory)
        {
            return Directory.Exists(directory)
                ? Directory.GetFiles(directory).ToDictionary(f => f, File.GetLastWriteTimeUtc)
                : new Dictionary<string, DateTime>();
        }

        private List<string> AllPrinters()
        {
            // The printers given to the constructor are listed with the installed ones, so a
            // printer the machine lacks can still be named, whereas the BarTender service lists
            // only installed printers.
            return PrinterSettings.InstalledPrinters.Cast<string>().Concat(_printers).Distinct().ToList();
        }

        private static bool IsFinished(PrintSchedulerTaskStatus status)
        {
            return status == PrintSchedulerTaskStatus.Success || status == PrintSchedulerTaskStatus.Failure
                || status == PrintSchedulerTaskStatus.Timeout;
        }
    }
}
