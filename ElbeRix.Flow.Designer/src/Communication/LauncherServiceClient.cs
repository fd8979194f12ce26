/*
 * Forwards launcher-opened notifications to a WCF service at a per-user endpoint built from the
 * configured base address and the current user name.
 */
using System;
using System.ServiceModel;

using Elberix.Flow.Studio.Common.Communication;

namespace ElbeRix.Flow.Designer.Communication {
	public class LauncherServiceClient : ILauncherService {
		private readonly ILauncherService service;
		public LauncherServiceClient() {
			ChannelFactory<ILauncherService> channelFactory = new ChannelFactory<ILauncherService>("ElberixFlowStudioLauncherClient");
			// The address is composed as base address, "/", user name, "/Launcher"; a base address
			// ending in "/" gives a double slash.
			service = channelFactory.CreateChannel(new EndpointAddress(new Uri(Properties.Settings.Default.HostBaseAddress + @"/" + Environment.UserName + @"/Launcher")));
		}

		public void LauncherOpened(StartParameters parameters) {
			// The parameters argument is forwarded to the launcher.
			service.LauncherOpened(parameters);
		}
	}
}
