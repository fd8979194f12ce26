/*
 * Keeps one MotherShip, the object holding all server services, in a static field shared by every
 * HttpApplication instance; the first instance constructed fills it from web configuration.
 * Application_Start then starts the server in a fixed order: the telemetry switch, a connector
 * authentication backfill, Bootstrapper.Run, data source migration and the job runner. The license
 * download and installation info upload do not run at start. They sit in a static delegate that
 * BeginRequest hands to ApplicationStartupHelper on every request.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CacheManager.Core;
using CacheManager.Core.Internal;
using Microsoft.ApplicationInsights.Extensibility;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Server.API;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Ioc;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.Services.Portal.Interfaces;
using ElbeRix.Flow.Server.SharedServices.ADSync;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.Services.InstallationInfo;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.Monitoring;
using ElbeRix.Flow.Server.SharedServices.PineCode;
using ElbeRix.Flow.Server.SharedServices.Suitcases;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;
using ElbeRix.Framework.DotNet.Configuration;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using IConfigurationProvider = ElbeRix.Framework.DotNet.Configuration.IConfigurationProvider;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace ElbeRix.Flow.Server
{
    public class Global : HttpApplication, IAppContext
    {
        /// <summary>
        /// Static, so every HttpApplication instance the runtime creates reads the same MotherShip;
        /// this class sets it once and never replaces it.
        /// </summary>
        private static IMotherShip _singletonInstance;
        public IMotherShip MotherShip => _singletonInstance;
        /// <summary>
        /// False when there is no current request or its User-Agent header is null, empty or
        /// whitespace.
        /// </summary>
        public bool HasUserAgent => !string.IsNullOrWhiteSpace(this.Request?.UserAgent);

        /// <summary>
        /// The delegate is bound to the instance that first set it, which does no harm because
        /// ExecuteStartupRequests reads only the static MotherShip.
        /// </summary>
        private static Action _startupAction;

        public Global()
        {
            // Instances created after the MotherShip exists skip reading configuration.
            if (_singletonInstance != null)
            {
                return;
            }

            // StorageSettings and ServerConfiguration both read the same web configuration
            // manager, and all three go to the factory that wires the services.
            var applicationSettings = new DotNetConfigurationManager(new WebConfigurationProvider());
            var storageSettings = new StorageSettings(applicationSettings);
            var serverConfiguration = new ServerConfiguration(applicationSettings);

            if (_singletonInstance == null)
            {
                _singletonInstance = MotherShipFactory.CreateMotherShip(storageSettings, applicationSettings, serverConfiguration);
            }
            
            if (_startupAction == null)
            {
                _startupAction = ExecuteStartupRequests;
            }
        }
        private void InitConnectorServiceSupport(IConnectorSource connectorSource, IConnectorTaskService connectorTaskService)
        {
            // First time access has side-effect of updating connectors to the datasource.
            // Force early access in order not to wait for that delay.
            SharedServices.ConnectorService.SynchronizationServiceProvider.Initialize(connectorSource);
            connectorSource.GetConnectors();

            // A connector whose RequiresAuthentication flag is not yet known is instantiated
            // through the task service only to read that flag, and its record is then stored back
            // with the value filled in.
            foreach (var connectorDto in connectorSource.GetConnectorsWithUnknownAuthenticationStatus())
            {
                IFlowConnector connector = connectorTaskService.CreateConnector(connectorDto);
                connectorDto.RequiresAuthentication = connector.RequiresAuthentication;
                connectorSource.StoreOrUpdateConnector(connectorDto);
            }
        }

        /// <summary>
        /// When the application is started up
        /// </summary>
        protected void Application_Start(object sender, EventArgs e)
        {
            // Application Insights telemetry is switched off globally unless the server
            // configuration enables it.
            TelemetryConfiguration.Active.DisableTelemetry = !MotherShip.ServerConfiguration.EnableTelemetry;

            this.InitConnectorServiceSupport(this.MotherShip.DataSource.ConnectorSource, MotherShip.ConnectorTaskService);

            // Connectors are synchronized before Bootstrapper.Run, and the data source is migrated
            // after it. The job runner starts last, and the null-conditional call lets startup
            // finish when no job runner exists.
            Bootstrapper.Run(MotherShip);
            this.MotherShip.DataSource.MigrateDataSourceToLatestVersion();
            MotherShip.JobRunner?.Start();
        }
        /// <summary>
        /// When a http request is made.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            // Runs on every request with the same static delegate, and ApplicationStartupHelper
            // decides whether and when to invoke it.
            ApplicationStartupHelper.Initialize(_startupAction);
        }

        /// <summary>
        /// The license check runs before the installation info upload.
        /// </summary>
        private void ExecuteStartupRequests()
        {
            MotherShip.LicenseUpdater.DownloadLicenseIfNeeded();
            MotherShip.ServerInstallationInfoUpdater.SendInstallationInfoToFlowHome();
        }

        /// <summary>
        /// When we are shutting down the application.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Application_End(object sender, EventArgs e)
        {
            MotherShip.JobRunner?.Stop();
        }

        // NOTE: Temporary!! Do not do this in production, rather handle this over https.
        private const string ALLOWED_HEADERS = @"AllowedHeaders";
        /// <summary>
        /// Active only when the AllowedHeaders key exists in appSettings; for preflight requests
        /// its value becomes the Access-Control-Allow-Headers list.
        /// </summary>
        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
            if (ConfigurationManager.AppSettings.AllKeys.Contains(ALLOWED_HEADERS))
            {
                Response.AddHeader("Access-Control-Allow-Origin", "*");
                Response.AddHeader("Access-Control-Allow-Credentials", "true");

                // Preflight OPTIONS requests are answered here with 200, and CompleteRequest skips
                // the rest of the pipeline so no handler sees them; other methods get only the
                // origin and credentials headers and go on as usual.
                if (Context.Request.HttpMethod.Equals(@"OPTIONS", StringComparison.OrdinalIgnoreCase))
                {
                    Response.AddHeader("Access-Control-Allow-Methods", "GET, POST, OPTIONS");
                    Response.AddHeader("Access-Control-Allow-Headers", ConfigurationManager.AppSettings[ALLOWED_HEADERS]);
                    Response.StatusCode = 200;
                    Context.ApplicationInstance.CompleteRequest();
                }
            }
        }
    }
}
