using System;
using System.Security.Principal;
using System.ServiceModel;
using System.Configuration;
using System.ServiceModel.Configuration;
using Seagull.Framework.Extensions;
using Seagull.Framework.Services.Client;
using Seagull.Framework.Services.Host;
using Seagull.Services.PrintScheduler.Contracts;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// This is the client into the PrintSchedulerService web service.
    /// </summary>
    internal class PrintSchedulerServiceClient : WcfClientBase<IPrintSchedulerService>, IPrintSchedulerService
    {
        #region Members

        /// <summary>
        /// Indicates whether the bindings from configuration have been read.
        /// </summary>
        static bool _haveReadConfigurationSettings = false;

        /// <summary>
        /// A string representing the configuration name defined in the bindings from configuration.
        /// </summary>
        static string _endPointConfigurationName = string.Empty;

        /// <summary>
        /// The server (defaults to localhost) where the Print Scheduler service is running.
        /// </summary>
        static string _serverName = AppConfigExtensions.Get<string>("ServiceSettings.DefaultServerName", "localhost");

        /// <summary>
        /// The port number (defaults to 5150) on which the Print Scheduler communicates.
        /// </summary>
        static int _portNumber = AppConfigExtensions.Get<int>("ServiceSettings.DefaultPort", 5150);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSchedulerServiceClient"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor is private because we suggest that clients consuming the PrintSchedulerServiceClient use the
        /// factory method CreateClient.
        /// </remarks>
        private PrintSchedulerServiceClient()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSchedulerServiceClient"/> class.
        /// </summary>
        /// <remarks>
        /// In addition to implementing the basic constructor, this constructor is private because we suggest having
        /// clients use the CreateClient factory method when constructing the PrintSchedulerServiceClient.
        /// </remarks>
        /// <param name="serverName">The name of the server where the Print Scheduler service is running</param>
        /// <param name="portNumber">The port on which the Print Scheduler service is listening</param>
        /// <param name="serviceInstanceName">The instance name of the service</param>
        /// <param name="impersonationLevel">Specifies the level of imperonation that will be used to host this interface</param>
        private PrintSchedulerServiceClient(string serverName, int portNumber, string serviceInstanceName,
            TokenImpersonationLevel impersonationLevel = TokenImpersonationLevel.Identification)
            : base(new EndpointAddress(string.Format(@"http://{0}:{1}/PrintScheduler{2}", serverName, portNumber, ((string.IsNullOrWhiteSpace(serviceInstanceName)) ? string.Empty : "/" + serviceInstanceName))),
                   impersonationLevel: impersonationLevel)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSchedulerServiceClient"/> class.
        /// </summary>
        /// <remarks>
        /// In addition to implementing the evidence based constructor, this constructor is private because we suggest that clients use the
        /// CreateClient factory method when constructing the PrintSchedulerServiceClient.
        /// </remarks>
        /// <param name="endPointConfigurationName">A configuration string defining the bindings read from the configuration file</param>
        /// <param name="impersonationLevel">Specifies the level of imperonation that will be used to host this interface</param>
        private PrintSchedulerServiceClient(string endPointConfigurationName,
            TokenImpersonationLevel impersonationLevel = TokenImpersonationLevel.Identification)
            : base(endPointConfigurationName, impersonationLevel: impersonationLevel) //  Pass client endpoint from configuration to base client
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the server name for the running Print Scheduler service.
        /// </summary>
        public static string ServerName
        {
            // Reading this triggers a one-time configuration read, which may replace the host with
            // the configured endpoint's host.
            get
            {
                ReadConfiguration();
                return _serverName;
            }
        }

        /// <summary>
        /// Gets the port upon which the Print Scheduler service is available.
        /// </summary>
        public static int Port
        {
            get
            {
                ReadConfiguration();
                return _portNumber;
            }
        }

        /// <summary>
        /// Gets the name of the service instance of any running service for the associated ServerName.
        /// </summary>
        public static string ServiceInstanceName
        {
            get
            {
                // An instance name stored in the WCF domain cache takes priority over the
                // application settings default.
                string instance = WcfDomainCache.GetValue("PrintSchedulerInstanceName") as string;

                if (string.IsNullOrWhiteSpace(instance))
                {
                    return AppConfigExtensions.Get<string>("ServiceSettings.DefaultInstanceName", "Service");
                }

                return instance;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Constructs a Print Scheduler client using either configuration or the given parameters.
        /// </summary>
        /// <param name="serverName">The name of the server where the Print Scheduler service is available</param>
        /// <param name="portNumber">The port on which the Print Scheduler service is available</param>
        /// <param name="serviceInstanceName">The instance name of the Print Scheduler service</param>
        /// <param name="impersonationLevel">Specifies the level of imperonation that will be used to host this interface</param>
        /// <returns>A PrintSchedulerSchedulerClient instance</returns>
        public static PrintSchedulerServiceClient CreateClient(string serverName = "", int portNumber = 0,
            string serviceInstanceName = "",
            TokenImpersonationLevel impersonationLevel = TokenImpersonationLevel.Identification)
        {
            // A blank server name means the configured endpoint is used when one exists, otherwise
            // the default host and port.
            if (string.IsNullOrWhiteSpace(serverName))
            {
                // For WCF, this returns an endpoint name, which is a string and not numeric
                ReadConfiguration();
                if (!string.IsNullOrWhiteSpace(_endPointConfigurationName))
                {
                    return new PrintSchedulerServiceClient(_endPointConfigurationName, impersonationLevel);
                }

                // No endpoint is configured for this contract, so a net.tcp address is built from
                // the defaults.
                return new PrintSchedulerServiceClient(_serverName, _portNumber, ServiceInstanceName, impersonationLevel);
            }

            return new PrintSchedulerServiceClient(serverName, portNumber > 0 ? portNumber : _portNumber,
                                             string.IsNullOrWhiteSpace(serviceInstanceName) ? ServiceInstanceName : serviceInstanceName, impersonationLevel);
        }

        /// <summary>
        /// Reads the configuration file and gets the binding name of the Print Scheduler service and its associated <see cref="ServerName"/>, <see cref="Port"/> and <see cref="ServiceInstanceName"/>.
        /// </summary>
        private static void ReadConfiguration()
        {
            // The configuration is read once per process; changes made to the file later are not
            // picked up.
            if (!_haveReadConfigurationSettings)
            {
                var clientSection = (ClientSection)ConfigurationManager.GetSection(@"system.serviceModel/client");

                if (clientSection != null)
                {
                    // When several endpoints use this contract, the last one listed wins.
                    foreach (ChannelEndpointElement item in clientSection.Endpoints)
                    {
                        if (string.Equals(@"Seagull.Services.PrintScheduler.Contracts.IPrintSchedulerService", item.Contract))
                        {
                            _endPointConfigurationName = item.Name;
                            _serverName = item.Address.Host;
                            _portNumber = item.Address.Port;
                        }
                    }
                }

                // Set even when no section or matching endpoint exists, so a missing configuration
                // is not searched again.
                _haveReadConfigurationSettings = true;
            }
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public void Start()
        {
            Channel.Start();
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public void Stop(int timeout, bool forceTerminate)
        {
            Channel.Stop(timeout, forceTerminate);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public CommandLineTaskResponse ProcessCommandLine(CommandLineTaskRequest commandLineRequest)
        {
            return Channel.ProcessCommandLine(commandLineRequest);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public BtBatchTaskResponse SubmitBtBatch(BtBatchTaskRequest request)
        {
            return Channel.SubmitBtBatch(request);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>        
        public BtBatchTaskResponse GetBtBatchTask(Guid taskId, Guid isolationId)
        {
            return Channel.GetBtBatchTask(taskId, isolationId);
        }

        /// <summary>
        /// Gets information about the print scheduler service including the version, BarTender version, and package info if this version of the print scheduler service has been patched.
        /// </summary>
        /// <returns></returns>
        public PrintServiceInfo GetPrintServiceInfo()
        {
            return Channel.GetPrintServiceInfo();
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public PrintTaskResponse Print(PrintTaskRequest request)
        {
            return Channel.Print(request);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public IsolatedTaskManagerCommandResponse RunIsolatedEngineCommand(IsolatedTaskManagerCommandRequest request)
        {
            return Channel.RunIsolatedEngineCommand(request);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public IsolatedTaskManagerInformationResponse GetIsolatedTaskManagerInformation(IsolatedTaskManagerInformationRequest request)
        {
            return Channel.GetIsolatedTaskManagerInformation(request);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public PrintTaskResponse GetPrintTask(Guid taskId, Guid isolationId)
        {
            return Channel.GetPrintTask(taskId, isolationId);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public GetLabelInfoResponse RequestFormatInformation(GetLabelInfoRequest request)
        {
            return Channel.RequestFormatInformation(request);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public GetLabelInfoResponse GetFormatInformation(Guid id, Guid isolationId)
        {
            return Channel.GetFormatInformation(id, isolationId);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public ExportFormatToImageResponse ExportFormatToImage(ExportFormatToImageRequest request)
        {
            return Channel.ExportFormatToImage(request);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public ExportFormatToImageResponse GetExportedFormatImage(Guid id, Guid isolationId)
        {
            return Channel.GetExportedFormatImage(id, isolationId);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public ExportPrintPreviewToImageResponse ExportPrintPreviewToImages(ExportPrintPreviewToImageRequest request)
        {
            return Channel.ExportPrintPreviewToImages(request);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>        
        public ExportPrintPreviewToImageResponse GetExportedPrintPreviewImages(Guid id, Guid isolationId)
        {
            return Channel.GetExportedPrintPreviewImages(id, isolationId);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>        
        public GetPrintersResponse GetPrinters(GetPrintersRequest request)
        {
            return Channel.GetPrinters(request);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public GetPrinterInfoResponse GetPrinterInfo(GetPrinterInfoRequest request)
        {
            return Channel.GetPrinterInfo(request);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public PrintSchedulerTaskStatus GetTaskStatus(Guid taskId, Guid isolationId)
        {
            return Channel.GetTaskStatus(taskId, isolationId);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public void RemoveTask(Guid taskId, Guid isolationId, bool removeImmediately = true)
        {
            Channel.RemoveTask(taskId, isolationId, removeImmediately);
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>
        public ServiceSettingsContract ServiceSettings
        {
            get { return Channel.ServiceSettings; }
            set { Channel.ServiceSettings = value; }
        }

        /// <summary>
        /// PrintSchedulerServiceClient
        /// </summary>        
        public LoadServiceSettingsDocumentResponse LoadServiceSettingsDocument(LoadServiceSettingsDocumentRequest request)
        {
            return Channel.LoadServiceSettingsDocument(request);
        }

        #endregion
    }

}
