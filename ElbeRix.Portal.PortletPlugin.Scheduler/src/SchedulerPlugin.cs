/*
 * Registers the scheduler's three services with Autofac, one instance per web request, so the
 * tasks service gets that request's SchedulerService through its constructor.
 */
using Autofac;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.Scheduler.Services;

namespace ElbeRix.Portal.PortletPlugin.Scheduler
{
	public class SchedulerPlugin : IPortletPlugin
	{
		public void Register(ContainerBuilder builder)
		{
			builder.RegisterType<SchedulerTasksStackService>().InstancePerRequest();

			builder.RegisterType<SchedulerResourceStackService>().InstancePerRequest();

			builder.RegisterType<SchedulerService>().InstancePerRequest();
		}
	}
}
