/*
 * Designer-side Azure sync settings that convert to and from SharedAdAzureConfig. Each conversion
 * copies tenant, application id, application secret, client id and the include-domain flag. The
 * four schedule values pass through the base constructor.
 */
using System.ComponentModel;

using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
	public class DesignerAzureAdConfiguration : DesignerSyncSourceBase
	{
		[FriendlyName("Azure Tenant")]
		[Category("Azure Configuration")]
		public string Tenant { get; set; }

		[FriendlyName("App Id")]
		[Category("Azure Configuration")]
		public string ApplicationId { get; set; }

		[FriendlyName("App Secret")]
		[Category("Azure Configuration")]
		public string ApplicationSecret { get; set; }

		[FriendlyName("Client Id")]
		[Category("Azure Configuration")]
		public string ClientId { get; set; }

		[FriendlyName("Include Domain")]
		[Category("Azure Configuration")]
		public bool IncludeDomain { get; set; }

		/// <summary>
		/// Arguments are forwarded unchanged to DesignerSyncSourceBase.
		/// </summary>
		public DesignerAzureAdConfiguration(int syncHour, int syncMinute, string lastSynchronization, bool scheduleSync)
			: base(syncHour, syncMinute, lastSynchronization, scheduleSync)
		{ }

		public SharedAdAzureConfig ToSharedAdAzureConfig()
		{
			// The shared constructor takes the schedule flag first, before hour, minute and last
			// synchronization.
			return new SharedAdAzureConfig(ScheduleSync, SyncHour, SyncMinute, LastSynchronization)
			{
				Tenant = Tenant,
				ApplicationId = ApplicationId,
				ApplicationSecret = ApplicationSecret,
				ClientId = ClientId,
				IncludeDomain = IncludeDomain
			};
		}

		public static DesignerAzureAdConfiguration FromSharedAdAzureConfig(SharedAdAzureConfig serverConfig)
		{
			// The shared config's schedule values are reordered to match this class's constructor:
			// hour, minute, last sync, schedule flag.
			return new DesignerAzureAdConfiguration(serverConfig.SyncHour, serverConfig.SyncMinute,
				serverConfig.LastSynchronization, serverConfig.ScheduleSync)
			{
				Tenant = serverConfig.Tenant,
				ApplicationId = serverConfig.ApplicationId,
				ApplicationSecret = serverConfig.ApplicationSecret,
				ClientId = serverConfig.ClientId,
				IncludeDomain = serverConfig.IncludeDomain
			};
		}
	}
}
