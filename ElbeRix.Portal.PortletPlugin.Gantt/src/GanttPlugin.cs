/*
 * Registers the four Gantt stack services and the summary task service with the Autofac container,
 * each as one instance per request; only the summary task service is registered against an
 * interface, so the other four are resolved by their own class.
 */
using Autofac;
using ElbeRix.Portal.PortletPlugin.Gantt.Services;

namespace ElbeRix.Portal.PortletPlugin.Gantt
{
    public class GanttPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
            builder.RegisterType<GanttTasksStackService>().InstancePerRequest();
            builder.RegisterType<GanttDependenciesStackService>().InstancePerRequest();
            builder.RegisterType<GanttAssignmentstackService>().InstancePerRequest();
            builder.RegisterType<GanttResourceStackService>().InstancePerRequest();
            builder.RegisterType<SummaryTaskService>().As<ISummaryTaskService>().InstancePerRequest();
        }
    }
}
