using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace Seagull.Services.PrintScheduler.Contracts {
    /// <summary>
    /// Colour depth of an exported image. The values match the client's ExportColorDepth, with 3
    /// left unused.
    /// </summary>
    [DataContract]
    public enum ColorDepth {
        [EnumMember]
        Mono = 0,
        [EnumMember]
        ColorDepth16 = 1,
        [EnumMember]
        ColorDepth256 = 2,
        [EnumMember]
        ColorDepth24bit = 4
    }

    /// <summary>
    /// A message the engine reported while running a task.
    /// </summary>
    [DataContract]
    public class PrintSchedulerTaskMessage {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public MessageSeverity Severity { get; set; }
    }

    /// <summary>
    /// What every task carries: the client's identity fields on the way in, the status and the
    /// engine's messages on the way back.
    /// </summary>
    [DataContract]
    public abstract class PrintSchedulerTask {
        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid IsolationID { get; set; }

        [DataMember]
        public bool TreatErrorMessagesAsFailure { get; set; }

        [DataMember]
        public bool IsInteractiveTask { get; set; }

        [DataMember]
        public string InteractiveUserName { get; set; }

        [DataMember]
        public int MaximumRetriesOnEngineFailure { get; set; }

        /// <summary>
        /// Encrypted caller details, set only for known callers.
        /// </summary>
        [DataMember]
        public string CallerInfo { get; set; }

        [DataMember]
        public PrintSchedulerTaskStatus PrintStatus { get; set; }

        [DataMember]
        public List<PrintSchedulerTaskMessage> Response { get; set; } = new List<PrintSchedulerTaskMessage>();
    }

    /// <summary>
    /// Print setup and data values applied to a document before it prints or exports.
    /// </summary>
    [DataContract]
    public class DocumentProperties {
        [DataMember]
        public string Printer { get; set; }

        [DataMember]
        public int CopiesPerSerialNumber { get; set; }

        [DataMember]
        public int SerialNumbers { get; set; }

        [DataMember]
        public string RecordRange { get; set; }

        [DataMember]
        public int StartingPosition { get; set; }

        [DataMember]
        public bool ReloadTextDatabaseFields { get; set; }

        /// <summary>
        /// True when the client set ReloadTextDatabaseFields, so the document's own value is kept
        /// otherwise.
        /// </summary>
        [DataMember]
        public bool ReloadTextDatabaseFieldChanged { get; set; }

        [DataMember]
        public Dictionary<string, string> NamedDataSourceFields { get; set; }

        [DataMember]
        public Dictionary<string, string> QueryPromptFields { get; set; }

        [DataMember]
        public Dictionary<string, string> DataEntryFields { get; set; }

        [DataMember]
        public Dictionary<string, string> GlobalDataFields { get; set; }
    }

    /// <summary>
    /// Either a DPI, a width and height in pixels, or a resolution source; the unused numbers are 0.
    /// </summary>
    [DataContract]
    public class ResolutionProperties {
        [DataMember]
        public int DPI { get; set; }

        [DataMember]
        public int Width { get; set; }

        [DataMember]
        public int Height { get; set; }

        [DataMember]
        public ImageResolution ImageResolution { get; set; }
    }

    [DataContract]
    public class PrintSchedulerPrintTask : PrintSchedulerTask {
        /// <summary>
        /// Full path of the document to print.
        /// </summary>
        [DataMember]
        public string Document { get; set; }

        [DataMember]
        public string DocumentPassword { get; set; }

        [DataMember]
        public DocumentProperties DocumentProperties { get; set; }

        [DataMember]
        public string JobName { get; set; }

        [DataMember]
        public int Timeout { get; set; }

        [DataMember]
        public bool CloseDocumentAfterPrint { get; set; }

        [DataMember]
        public bool SaveAfterPrint { get; set; }

        [DataMember]
        public SaveWhenPrintOption SaveAfterPrintOptions { get; set; }

        [DataMember]
        public SaveChangesPrintOption SaveChangesPrintOptions { get; set; }
    }

    [DataContract]
    public class PrintSchedulerBTXMLTask : PrintSchedulerTask {
        [DataMember]
        public string XMLScript { get; set; }

        /// <summary>
        /// The BTXML response the engine returned, filled in by the service.
        /// </summary>
        [DataMember]
        public string XmlResponse { get; set; }

        [DataMember]
        public bool CloseDocumentsAfterCompletion { get; set; }

        [DataMember]
        public bool UseLegacyXMLProcessing { get; set; }

        [DataMember]
        public bool BypassCheckingAutomationFeatureWhenExportLabelToImage { get; set; }
    }

    [DataContract]
    public class PrintSchedulerExportFormatToImageTask : PrintSchedulerTask {
        [DataMember]
        public string LabelFormatFileName { get; set; }

        [DataMember]
        public string DocumentPassword { get; set; }

        [DataMember]
        public DocumentProperties DocumentProperties { get; set; }

        /// <summary>
        /// Full path of the image to write.
        /// </summary>
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public ImageType ImageType { get; set; }

        [DataMember]
        public ColorDepth ColorDepth { get; set; }

        [DataMember]
        public ResolutionProperties Resolution { get; set; }

        [DataMember]
        public OverwriteOptions OverwriteOptions { get; set; }

        [DataMember]
        public bool CloseFormatAfterCompletion { get; set; }
    }

    [DataContract]
    public class PrintSchedulerExportPrintPreviewToImageTask : PrintSchedulerTask {
        [DataMember]
        public string LabelFormatFileName { get; set; }

        [DataMember]
        public string DocumentPassword { get; set; }

        [DataMember]
        public DocumentProperties DocumentProperties { get; set; }

        /// <summary>
        /// The folder the preview images go to.
        /// </summary>
        [DataMember]
        public string Directory { get; set; }

        /// <summary>
        /// File name of each image; %PageNumber% is replaced with the page number.
        /// </summary>
        [DataMember]
        public string fileNameTemplate { get; set; }

        [DataMember]
        public ImageType ImageType { get; set; }

        [DataMember]
        public ColorDepth ColorDepth { get; set; }

        [DataMember]
        public ResolutionProperties Resolution { get; set; }

        [DataMember]
        public Color BackgroundColor { get; set; }

        [DataMember]
        public OverwriteOptions OverwriteOptions { get; set; }

        /// <summary>
        /// Pages to export, such as "1-3"; empty exports every page.
        /// </summary>
        [DataMember]
        public string PageRange { get; set; }

        [DataMember]
        public bool CloseFormatAfterCompletion { get; set; }

        /// <summary>
        /// The number of images written, filled in by the service.
        /// </summary>
        [DataMember]
        public int NumberOfPreviews { get; set; }
    }
}
