/*
 * Designer-side LDAP sync settings that convert to and from SharedAdLdapConfig, copying domain,
 * user and password. The schedule values go to the base class.
 */
using System.ComponentModel;

using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Model
{
	public class DesignerAdConfiguration : DesignerSyncSourceBase
	{
		public DesignerAdConfiguration(int syncHour, int syncMinute, string lastSynchronization, bool scheduleSync)
			: base(syncHour, syncMinute, lastSynchronization, scheduleSync)
		{
		}

		[FriendlyName("Domain")]
		[Category("LDAP Configuration")]
		public string Domain { get; set; }

		[FriendlyName("User")]
		[Category("LDAP Configuration")]
		public string User { get; set; }

		[FriendlyName("Password")]
		[Category("LDAP Configuration")]
		public string Password { get; set; }

		public static DesignerAdConfiguration FromSharedAdLdapConfig(SharedAdLdapConfig serverConfig)
		{
			// The four schedule values are read from the server config and passed in this class's
			// constructor order: hour, minute, last sync, schedule flag.
			return new DesignerAdConfiguration(serverConfig.SyncHour, serverConfig.SyncMinute, 
				serverConfig.LastSynchronization, serverConfig.ScheduleSync)
			{
				Domain = serverConfig.Domain,
				User = serverConfig.User,
				Password = serverConfig.Password
			};
		}

		public SharedAdLdapConfig ToSharedAdLdapConfig()
		{
			// The shared config's constructor takes the schedule flag first, unlike this class's
			// constructor.
			return new SharedAdLdapConfig(ScheduleSync, SyncHour, SyncMinute, LastSynchronization)
			{
				Domain = Domain,
				User = User,
				Password = Password,
			};
		}
	}
}
