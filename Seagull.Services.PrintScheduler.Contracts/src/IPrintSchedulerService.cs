/*
 * Declares the WCF service contract through which clients control the print scheduler, submit work
 * to it and query it. Five request operations (batch, print, format information, format image
 * export and print preview export) each have a companion lookup that takes a task Guid plus an
 * isolation Guid and returns the same response type, so a result can be fetched again later by
 * those two keys. GetTaskStatus and RemoveTask take the same pair of keys.
 */
using System;
using System.ServiceModel;

namespace Seagull.Services.PrintScheduler.Contracts {
    /// <summary>
    /// Marks the interface as a WCF contract; only members tagged OperationContract below become
    /// callable service operations.
    /// </summary>
    [ServiceContract]
    public interface IPrintSchedulerService {

        [OperationContract]
        void Start();

        [OperationContract]
        void Stop( int timeout, bool forceTerminate );

        [OperationContract]
        CommandLineTaskResponse ProcessCommandLine( CommandLineTaskRequest commandLineRequest );

        /// <summary>
        /// Submits a task that prints a batch file.
        /// </summary>
        [OperationContract]
        BtBatchTaskResponse SubmitBtBatch( BtBatchTaskRequest request );

        [OperationContract]
        BtBatchTaskResponse GetBtBatchTask( Guid taskID, Guid isolationId );

        [OperationContract]
        PrintTaskResponse Print( PrintTaskRequest request );

        [OperationContract]
        IsolatedTaskManagerCommandResponse RunIsolatedEngineCommand( IsolatedTaskManagerCommandRequest request );

        [OperationContract]
        IsolatedTaskManagerInformationResponse GetIsolatedTaskManagerInformation( IsolatedTaskManagerInformationRequest request );

        [OperationContract]
        PrintTaskResponse GetPrintTask( Guid id, Guid isolationId );

        [OperationContract]
        GetLabelInfoResponse RequestFormatInformation( GetLabelInfoRequest request );

        [OperationContract]
        GetLabelInfoResponse GetFormatInformation( Guid id, Guid isolationId );

        [OperationContract]
        ExportFormatToImageResponse ExportFormatToImage( ExportFormatToImageRequest request );

        [OperationContract]
        ExportFormatToImageResponse GetExportedFormatImage( Guid id, Guid isolationId );

        [OperationContract]
        ExportPrintPreviewToImageResponse ExportPrintPreviewToImages( ExportPrintPreviewToImageRequest request );

        [OperationContract]
        ExportPrintPreviewToImageResponse GetExportedPrintPreviewImages( Guid id, Guid isolationId );

        [OperationContract]
        GetPrintersResponse GetPrinters( GetPrintersRequest request );

        [OperationContract]
        GetPrinterInfoResponse GetPrinterInfo( GetPrinterInfoRequest request );

        /// <summary>
        /// The returned value is one of Created, Submitted, Started, Success, Failure or Timeout;
        /// Created is 0 and so is also what an unset status holds.
        /// </summary>
        [OperationContract]
        PrintSchedulerTaskStatus GetTaskStatus( Guid taskID, Guid isolationId );

        [OperationContract]
        void RemoveTask( Guid id, Guid isolationId, bool removeImmediately );

        [OperationContract]
        PrintServiceInfo GetPrintServiceInfo();

        [OperationContract]
        LoadServiceSettingsDocumentResponse LoadServiceSettingsDocument( LoadServiceSettingsDocumentRequest request );
 
        /// <summary>
        /// Each accessor carries its own OperationContract, so WCF publishes reading and writing
        /// the settings as two separate operations; the property itself is not an operation.
        /// </summary>
        ServiceSettingsContract ServiceSettings {
            [OperationContract]
            get;
            [OperationContract]
            set;
        }
    }
}
