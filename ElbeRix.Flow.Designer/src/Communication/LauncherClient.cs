/*
 * Forwards launcher calls over a WCF channel that is created from the endpoint configuration named
 * ElberixFlowStudioLauncher and addressed per user. Every method passes straight through; only
 * Close and Logout swallow exceptions, so these two never fail their caller while the others let
 * exceptions propagate.
 */
using System;
using System.ServiceModel;

using Elberix.Flow.Studio.Common.Communication;

using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Communication {
	
	public class LauncherClient : ILauncherBroadcast {
		private readonly ILauncherBroadcast broadcast;
		public LauncherClient() {
			var channelFactory = new ChannelFactory<ILauncherBroadcast>("ElberixFlowStudioLauncher");
			// The address is the configured host base address, a slash, the current user name and
			// /Studio, so each user reaches a separate launcher endpoint.
			broadcast = channelFactory.CreateChannel(new EndpointAddress(new Uri(Properties.Settings.Default.HostBaseAddress + @"/" + Environment.UserName + @"/Studio")));
		}
		public RegisterResponse Register(Guid id) {
			return broadcast.Register(id);
		}

		public RegisterResponse Restore(Guid id, string server, string login, NcAssemblyVersion frameworkAssemblyVersion) {
			return broadcast.Restore(id, server, login, frameworkAssemblyVersion);
		}

		public void StartupFailed(Guid id, string exMessage) {
			broadcast.StartupFailed(id, exMessage);
		}
		public void Crashed(Guid id) {
			broadcast.Crashed(id);
		}

		public void Close(Guid id) {
			try {
				broadcast.Close(id);
			} catch (Exception) { }
		}
		public void Logout(Guid id) {
			try {
				broadcast.Logout(id);
			} catch (Exception) { }
		}

		public void HideSplash() {
			broadcast.HideSplash();
		}
	}
}
