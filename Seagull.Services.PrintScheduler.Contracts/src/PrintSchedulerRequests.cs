using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Seagull.Services.PrintScheduler.Contracts {
    /// <summary>
    /// What every response carries: the task id (empty when the task was not queued) and the
    /// service's error, if any.
    /// </summary>
    [DataContract]
    public abstract class PrintSchedulerResponse {
        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public string ExceptionMessage { get; set; }

        /// <summary>
        /// Read only when ExceptionMessage is set.
        /// </summary>
        [DataMember]
        public PrintEngineExceptionErrorCode PrintEngineExceptionErrorCode { get; set; }
    }

    [DataContract]
    public class PrintTaskRequest {
        [DataMember]
        public PrintSchedulerPrintTask Task { get; set; }
    }

    [DataContract]
    public class PrintTaskResponse : PrintSchedulerResponse {
        [DataMember]
        public PrintSchedulerPrintTask PrintTask { get; set; }
    }

    [DataContract]
    public class BtBatchTaskRequest {
        [DataMember]
        public PrintSchedulerBTXMLTask BtBatchTask { get; set; }
    }

    [DataContract]
    public class BtBatchTaskResponse : PrintSchedulerResponse {
        [DataMember]
        public PrintSchedulerBTXMLTask BtBatchTask { get; set; }
    }

    [DataContract]
    public class ExportFormatToImageRequest {
        [DataMember]
        public PrintSchedulerExportFormatToImageTask ExportFormatToImageTask { get; set; }
    }

    [DataContract]
    public class ExportFormatToImageResponse : PrintSchedulerResponse {
        [DataMember]
        public PrintSchedulerExportFormatToImageTask ExportFormatToImageTask { get; set; }
    }

    [DataContract]
    public class ExportPrintPreviewToImageRequest {
        [DataMember]
        public PrintSchedulerExportPrintPreviewToImageTask ExportPrintPreviewToImageTask { get; set; }
    }

    [DataContract]
    public class ExportPrintPreviewToImageResponse : PrintSchedulerResponse {
        [DataMember]
        public PrintSchedulerExportPrintPreviewToImageTask ExportPrintPreviewToImageTask { get; set; }
    }

    /// <summary>
    /// Format information is not requested by the client; the request and response carry only the
    /// common fields.
    /// </summary>
    [DataContract]
    public class GetLabelInfoRequest {
    }

    [DataContract]
    public class GetLabelInfoResponse : PrintSchedulerResponse {
    }

    /// <summary>
    /// Command lines are not sent by the client; the request and response carry only the common
    /// fields.
    /// </summary>
    [DataContract]
    public class CommandLineTaskRequest {
    }

    [DataContract]
    public class CommandLineTaskResponse : PrintSchedulerResponse {
    }

    [DataContract]
    public class GetPrintersRequest {
    }

    [DataContract]
    public class GetPrintersResponse : PrintSchedulerResponse {
        /// <summary>
        /// Names of the printers installed on the service's machine.
        /// </summary>
        [DataMember]
        public List<string> Printers { get; set; }
    }

    [DataContract]
    public class GetPrinterInfoRequest {
        [DataMember]
        public string PrinterName { get; set; }
    }

    [DataContract]
    public class PrinterInfo {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Port { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public string Model { get; set; }
    }

    [DataContract]
    public class GetPrinterInfoResponse : PrintSchedulerResponse {
        [DataMember]
        public PrinterInfo PrinterInfo { get; set; }
    }

    [DataContract]
    public class IsolatedTaskManagerCommandRequest {
        [DataMember]
        public Guid IsolationId { get; set; }

        [DataMember]
        public int Timeout { get; set; }

        [DataMember]
        public IsolatedTaskManagerCommand Command { get; set; }
    }

    [DataContract]
    public class IsolatedTaskManagerCommandResponse : PrintSchedulerResponse {
    }

    [DataContract]
    public class IsolatedTaskManagerInformationRequest {
    }

    [DataContract]
    public class IsolatedEngineInfo {
        [DataMember]
        public int ProcessId { get; set; }

        [DataMember]
        public bool IsAlive { get; set; }

        [DataMember]
        public bool IsPrinting { get; set; }

        [DataMember]
        public bool IsResponding { get; set; }
    }

    [DataContract]
    public class IsolatedTaskManagerInfo {
        [DataMember]
        public Guid IsolationId { get; set; }

        [DataMember]
        public List<IsolatedEngineInfo> EnginesInfo { get; set; } = new List<IsolatedEngineInfo>();
    }

    [DataContract]
    public class IsolatedTaskManagerInformationResponse : PrintSchedulerResponse {
        [DataMember]
        public List<IsolatedTaskManagerInfo> TaskManagers { get; set; } = new List<IsolatedTaskManagerInfo>();
    }

    /// <summary>
    /// The client does not read the service information; it carries no members.
    /// </summary>
    [DataContract]
    public class PrintServiceInfo {
    }

    /// <summary>
    /// Service settings; a null value means the setting is left as the service has it.
    /// </summary>
    [DataContract]
    public class ServiceSettingsContract {
        /// <summary>
        /// The maximum number of documents kept open in the cache.
        /// </summary>
        [DataMember]
        public int? Cache_OpenDocumentLimit { get; set; }

        /// <summary>
        /// Seconds an open document may stay idle in the cache.
        /// </summary>
        [DataMember]
        public int? Cache_OpenDocumentIdleTime { get; set; }

        /// <summary>
        /// Seconds between checks for documents idle too long.
        /// </summary>
        [DataMember]
        public int? Cache_OpenDocumentRefreshTime { get; set; }
    }

    /// <summary>
    /// Settings documents are not loaded by the client; the request and response carry only the
    /// common fields.
    /// </summary>
    [DataContract]
    public class LoadServiceSettingsDocumentRequest {
    }

    [DataContract]
    public class LoadServiceSettingsDocumentResponse : PrintSchedulerResponse {
    }
}
