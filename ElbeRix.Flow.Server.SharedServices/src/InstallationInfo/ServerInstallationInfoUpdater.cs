/*
 * Sends this server's installation details to Flow Home through the remote customer installation
 * interface. The license key, endpoint, hosting kind, server version and connector information are
 * combined into a single update request. The method does not throw: a missing license key makes it
 * return early, and any exception raised while building or sending the request is logged as an
 * error.
 */
using System;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Server.Services.InstallationInfo;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation;
using Elberix.FlowHome.Flow.Contract.Communication.Interfaces;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Server.SharedServices.InstallationInfo
{
	public class ServerInstallationInfoUpdater : IServerInstallationInfoUpdater
	{
		private readonly ICustomerInstallation _remoteCustomerInstallation;
		private readonly IServerLicense _serverLicense;
		private readonly ILogger _logger;
		private readonly string _azureId;
		private readonly string _serverEndpoint;
		private readonly Framework.NcAssemblyVersion _flowServerVersion;
		private readonly IInstallationConnectorInfoService _installationConnectorInfoService;

		public ServerInstallationInfoUpdater(ICustomerInstallation remoteCustomerInstallation, string serverEndpoint, string azureId, IServerLicense serverLicense, NcAssemblyVersion flowServerVersion, ILogger logger, IInstallationConnectorInfoService installationConnectorInfoService)
		{
			_remoteCustomerInstallation = remoteCustomerInstallation;
			_serverEndpoint = serverEndpoint;
			_azureId = azureId;
			_serverLicense = serverLicense;
			_flowServerVersion = flowServerVersion;
			_logger = logger;
			_installationConnectorInfoService = installationConnectorInfoService;
		}

		public void SendInstallationInfoToFlowHome()
		{
			try
			{
				// Without a license key nothing is sent; null and empty keys are handled the same
				// way.
				if (string.IsNullOrEmpty(_serverLicense.LicenseKey))
				{
					_logger.LogDebug("UpdateServerInstallationInfo - empty license key.");
					return;
				}

				// A null or empty Azure id marks the installation as on premise; any non-empty id
				// reports it as not on premise.
				bool installationOnPremise = string.IsNullOrEmpty(_azureId);

				// Connector information is fetched on each call rather than kept in this instance.
				var request = new FlowHomeUpdateServerInstallationInfoRequest
				{
					ServerEndpoint = _serverEndpoint,
					InstallationOnPremise = installationOnPremise,
					LicenseKey = _serverLicense.LicenseKey,
					FlowVersion = _flowServerVersion.VersionInfo,
					ConnectorInfos = _installationConnectorInfoService.GetConnectorInfos()
				};

				// The license key is masked in the log message, while the endpoint and the
				// on-premise flag are written in clear.
				_logger.LogDebug($"UpdateServerInstallationInfo - try to send with following data: serverEndpoint ('{_serverEndpoint}'), licenseKey ('***'), installationOnPremise ('{installationOnPremise}').");

				_remoteCustomerInstallation.UpdateServerInstallationInfo(request);

				_logger.LogDebug("UpdateServerInstallationInfo - data sent to Flow Home.");
			}
			catch (Exception e)
			{
				// Every failure, including one from the connector info service, is logged and
				// swallowed, so the caller is never interrupted.
				_logger.LogError(e, "UpdateServerInstallationInfo exception");
			}
		}
	}
}
