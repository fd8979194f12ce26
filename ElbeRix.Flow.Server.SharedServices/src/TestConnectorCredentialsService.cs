/*
 * Checks a user's credentials against a named connector and returns no value on success or a
 * FlowServerFailure on failure. Connectors marked as a connector service are tested remotely
 * through the admin service. Others are tested by creating a local connector instance through the
 * task service.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.DC.Administration;

using ElbeRix.Flow.Server.DataSource.Sources;

using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.SharedServices
{
	public class TestConnectorCredentialsService : ITestConnectorCredentialsService
	{
		public TestConnectorCredentialsService(
			IConnectorSource connectorSource,
			IBasicAdminService basicAdminService,
			IConnectorTaskService connectorTaskService)
		{
			ConnectorSource = connectorSource;
			BasicAdminService = basicAdminService;
			ConnectorTaskService = connectorTaskService;
		}

		public IConnectorSource ConnectorSource { get; }
		public IBasicAdminService BasicAdminService { get; }
		public IConnectorTaskService ConnectorTaskService { get; }

		public async Task<IMaybe<FlowServerFailure>> TestLogin(string connectorName, string userId, string password)
		{
			var connector = ConnectorSource.GetConnectorOrNull(connectorName);

			// An unknown connector throws instead of returning a failure, so callers must handle
			// it as an exception.
			if (connector == null)
			{
				throw new ArgumentException("Cannot find connector " + connectorName);
			}

			if (connector.IsConnectorService)
			{
				// Every configuration key is parsed as a Guid, so a non-Guid key throws
				// FormatException. Id is read through its value directly, so it must be set for a
				// connector service. No cancellation token limits this call.
				SharedConnectorTestCredentialsResult testCredentialsResult =
					await BasicAdminService.TestCredentialsAsync(
						connector.Id!.Value, 
						connector.Configuration.ToDictionary(k => Guid.Parse(k.Key), k => k.Value),
						CancellationToken.None,
						userId,
						password);

				// A null result is reported as a non-user Timeout failure, which keeps it apart
				// from wrong credentials.
				if (testCredentialsResult == null)
				{
					return new FlowServerFailure()
					{
						Reason = FlowServerFailureReason.Timeout,
						IsUserError = false,
						DetailText =
							$"Connector service '{connector.ConnectorService}' did not respond in due time"
					}.ToSome();
				}

				if (!testCredentialsResult.Success)
				{
					return AuthenticationFailure.InvalidExternalCredentials(connectorName).ToSome();
				}
			}
			else
			{
				var connectorInstance = ConnectorTaskService.CreateConnector(connector);
				if (!connectorInstance.TestCredentials(userId, password))
				{
					return AuthenticationFailure.InvalidExternalCredentials(connectorName).ToSome();
				}
			}

			return new None<FlowServerFailure>();
		}
	}
}
